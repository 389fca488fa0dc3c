namespace Valtenor.Common.FileSystem
{
    using System.Collections.Generic;

    /// <summary>
    /// Reads zip archives (e.g. downloaded elevation tiles).
    /// </summary>
    public interface IZipper
    {
        /// <summary>
        /// Extracts all files of the archive into the directory, overwriting existing files.
        /// </summary>
        /// <param name="zipFileName">The archive path.</param>
        /// <param name="destinationDirectory">The directory to extract into (created if missing).</param>
        /// <returns>The full paths of the extracted files.</returns>
        IList<string> Unzip(string zipFileName, string destinationDirectory);
    }
}
