using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Valtenor.Common.FileSystem;

namespace Karta.Painting.Svg
{
    public class ExternalImagesMapping : IExternalImagesMapping
    {
        /// <summary>
        /// Set by Initialize; the mapping methods combine paths with it, so Initialize must run
        /// first.
        /// </summary>
        private string destinationDir;
        private readonly IFileSystem fileSystem;
        /// <summary>
        /// Mapping of the source file names to destination file names.
        /// Only file names are saved, not full paths.
        /// </summary>
        private readonly Dictionary<string, string> externalImagesUsed = new Dictionary<string, string>();

        public ExternalImagesMapping(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        /// <summary>
        /// Collection of the source file names of the external images used.
        /// These are file names only, not the full paths.
        /// </summary>
        public ICollection<string> ExternalImagesUsed
        {
            get
            {
                return externalImagesUsed.Keys;
            }
        }

        public void Initialize(string destinationDir)
        {
            this.destinationDir = destinationDir;
        }

        /// <summary>
        /// Given the <paramref name="fileName"/> of the external image file, try to find if it has already been mapped
        /// for this document. If it has, return the mapping. If it hasn't, go on to map it for the first time.
        /// </summary>
        /// <param name="fileName">Path to the source image file. Source images can only be referenced by their file name,
        /// which is extracted from path.</param>
        /// <returns>The path to the image copied, relative to the SVG document path.</returns>
        public string MapExternalImage(string fileName)
        {
            // Only the file name goes into the destination, so two sources with the same name in
            // different directories get different names.
            var name = Path.GetFileName(fileName);
            var dir = Path.GetDirectoryName(fileName);
            // An image that is already in the destination directory is referenced by name and is
            // not recorded, so it is not copied.
            if (string.Compare(dir, destinationDir, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return name;
            }

            string mappedName;
            // Keyed by the full source path as passed, so the same file reached through a
            // differently spelled path is mapped a second time.
            if (fileName != null && externalImagesUsed.TryGetValue(fileName, out mappedName))
            {
                return mappedName;
            }

            // A name is taken if it exists on disk or is already handed out in this document;
            // compared without case as Windows paths are.
            while (IsFileNameTaken(name))
            {
                name = FileNamingHelper.FindNextUntakenVersionOfFileName(name);
            }
            
            // Recording the name before returning makes later calls for the same source give the
            // same name.
            SaveMapping(fileName, name);
            return name;
        }

        public string GetMappingDestinationFullPath(string sourceFileName)
        {
            // Throws KeyNotFoundException for a source that was never mapped, including one that
            // was already in the destination directory.
            return Path.Combine(destinationDir, externalImagesUsed[sourceFileName]);
        }

        private bool IsFileNameTaken(string fileName)
        {
            return fileSystem.DoesFileExist(Path.Combine(destinationDir, fileName))
                || externalImagesUsed.Values.AsQueryable().Any(f => 0 == string.Compare(f, fileName, StringComparison.OrdinalIgnoreCase));
        }

        private void SaveMapping(string sourceFileName, string fileName)
        {
            // Add throws if the key is already present; the earlier lookup prevents that.
            externalImagesUsed.Add(sourceFileName, fileName);
        }
    }
}
