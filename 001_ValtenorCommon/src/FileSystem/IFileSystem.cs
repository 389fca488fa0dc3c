namespace Valtenor.Common.FileSystem
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Access to files and directories, so that code working with files can be given another implementation.
    /// </summary>
    public interface IFileSystem
    {
        /// <summary>
        /// Tells whether the file exists.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <returns><c>true</c> if the file exists.</returns>
        bool DoesFileExist(string fileName);

        /// <summary>
        /// Tells whether the directory exists.
        /// </summary>
        /// <param name="directoryPath">The directory path.</param>
        /// <returns><c>true</c> if the directory exists.</returns>
        bool DoesDirectoryExist(string directoryPath);

        /// <summary>
        /// Creates the directory (and its parents) if it does not exist yet.
        /// </summary>
        /// <param name="directoryPath">The directory path.</param>
        void EnsureDirectoryExists(string directoryPath);

        /// <summary>
        /// Opens the file for reading.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <returns>The stream; the caller disposes it.</returns>
        Stream OpenFileToRead(string fileName);

        /// <summary>
        /// Creates (or overwrites) the file and opens it for writing.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <returns>The stream; the caller disposes it.</returns>
        Stream OpenFileToWrite(string fileName);

        /// <summary>
        /// Reads the whole file as bytes.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <returns>The contents.</returns>
        byte[] ReadFileAsBytes(string fileName);

        /// <summary>
        /// Reads the whole file as text (encoding detected from the byte order mark, UTF-8 otherwise).
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <returns>The contents.</returns>
        string ReadFileAsString(string fileName);

        /// <summary>
        /// Reads the file as text lines.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <returns>The lines.</returns>
        IEnumerable<string> ReadFileAsStringLines(string fileName);

        /// <summary>
        /// Loads the file as an XML document.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <returns>The document.</returns>
        XmlDocument ReadFileAsXmlDocument(string fileName);

        /// <summary>
        /// Writes the text into the file, replacing its contents.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <param name="contents">The text.</param>
        /// <param name="encoding">The encoding.</param>
        void WriteFile(string fileName, string contents, Encoding encoding);

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <param name="failIfNotExists">If <c>true</c>, a missing file is an error; otherwise nothing is done for it.</param>
        void DeleteFile(string fileName, bool failIfNotExists);

        /// <summary>
        /// Moves (renames) the file.
        /// </summary>
        /// <param name="sourceFileName">The current path.</param>
        /// <param name="destinationFileName">The new path.</param>
        void MoveFile(string sourceFileName, string destinationFileName);

        /// <summary>
        /// Gets information about the file.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <returns>The information.</returns>
        IFileInformation GetFileInformation(string fileName);
    }
}
