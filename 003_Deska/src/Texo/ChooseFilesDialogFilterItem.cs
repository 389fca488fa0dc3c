namespace Deska.Texo
{
    using System.Collections.Generic;

    /// <summary>
    /// One entry of a file dialog's type filter, e.g. "Images" with the extensions png and jpg.
    /// </summary>
    public class ChooseFilesDialogFilterItem
    {
        public string FileTypeDescriptionPlural { get; set; }

        /// <summary>
        /// Extensions without the leading "*.".
        /// </summary>
        public IEnumerable<string> FileTypeExtensions { get; set; }
    }
}
