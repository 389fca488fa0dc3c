namespace Valtenor.Common.FileSystem
{
    using System;

    /// <summary>
    /// Facts about the running application: its version, where it is installed and what runtime runs it.
    /// </summary>
    public interface IApplicationInfo
    {
        /// <summary>
        /// Gets the application version.
        /// </summary>
        Version AppVersion { get; }

        /// <summary>
        /// Gets the application version as text.
        /// </summary>
        string AppVersionString { get; }

        /// <summary>
        /// Gets the directory the application is installed in.
        /// </summary>
        string AppRootDirectory { get; }

        /// <summary>
        /// Gets a value indicating whether the application runs on Mono.
        /// </summary>
        bool IsMono { get; }

        /// <summary>
        /// Gets the full path of a path given relative to the application directory.
        /// </summary>
        /// <param name="relativePath">The path relative to the application directory.</param>
        /// <returns>The full path.</returns>
        string GetAppDirectoryPath(string relativePath);
    }
}
