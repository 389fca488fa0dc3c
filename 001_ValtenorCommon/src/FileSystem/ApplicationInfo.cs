namespace Valtenor.Common.FileSystem
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// <see cref="IApplicationInfo"/> of the running process: the version of the entry assembly and the
    /// application base directory.
    /// </summary>
    public class ApplicationInfo : IApplicationInfo
    {
        private readonly Version appVersion;
        private readonly string appRootDirectory;
        private readonly bool isMono;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationInfo"/> class.
        /// </summary>
        public ApplicationInfo()
        {
            // The entry assembly is missing when the code is hosted (e.g. by a test runner); this
            // assembly's version stands in for it then.
            Assembly versionAssembly = Assembly.GetEntryAssembly() ?? typeof(ApplicationInfo).Assembly;
            this.appVersion = versionAssembly.GetName().Version;
            this.appRootDirectory = AppDomain.CurrentDomain.BaseDirectory;
            this.isMono = Type.GetType("Mono.Runtime") != null;
        }

        /// <inheritdoc/>
        public Version AppVersion
        {
            get { return this.appVersion; }
        }

        /// <inheritdoc/>
        public string AppVersionString
        {
            get { return this.appVersion.ToString(); }
        }

        /// <inheritdoc/>
        public string AppRootDirectory
        {
            get { return this.appRootDirectory; }
        }

        /// <inheritdoc/>
        public bool IsMono
        {
            get { return this.isMono; }
        }

        /// <inheritdoc/>
        public string GetAppDirectoryPath(string relativePath)
        {
            return Path.GetFullPath(Path.Combine(this.appRootDirectory, relativePath));
        }
    }
}
