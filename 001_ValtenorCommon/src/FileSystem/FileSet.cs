namespace Valtenor.Common.FileSystem
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// The files a command has produced (e.g. generated tiles), under a base directory, passed on to later
    /// script commands.
    /// </summary>
    public class FileSet : IEnumerable<string>
    {
        private readonly List<string> files = new List<string>();

        /// <summary>
        /// Gets or sets the directory the files belong under.
        /// </summary>
        public string BaseDir { get; set; }

        /// <summary>
        /// Adds a file to the set.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        public void AddFile(string fileName)
        {
            this.files.Add(fileName);
        }

        /// <summary>
        /// Removes all files from the set.
        /// </summary>
        public void ClearList()
        {
            this.files.Clear();
        }

        /// <summary>
        /// Enumerates the files in the order they were added.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<string> GetEnumerator()
        {
            return this.files.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
