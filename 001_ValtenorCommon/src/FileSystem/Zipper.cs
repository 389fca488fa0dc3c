/*
 * Extracts the entries of a zip archive under a destination directory and returns the full paths
 * of the files it wrote, in archive order. Before anything is written for an entry, its name is
 * resolved to an absolute path and compared with the destination's full path. A mismatch ends the
 * run with an IOException, and files already extracted stay on disk. Existing files are
 * overwritten.
 */
namespace Valtenor.Common.FileSystem
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using log4net;

    /// <summary>
    /// <see cref="IZipper"/> using System.IO.Compression.
    /// </summary>
    public class Zipper : IZipper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Zipper));

        /// <inheritdoc/>
        public IList<string> Unzip(string zipFileName, string destinationDirectory)
        {
            log.DebugFormat(CultureInfo.InvariantCulture, "Unzipping '{0}' into '{1}'.", zipFileName, destinationDirectory);

            // The destination is made absolute so that the prefix test compares two normalised
            // full paths.
            string destinationRoot = Path.GetFullPath(destinationDirectory);
            Directory.CreateDirectory(destinationRoot);
            List<string> extracted = new List<string>();

            using (ZipArchive archive = ZipFile.OpenRead(zipFileName))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // GetFullPath collapses ".." segments. For example, root "C:\dest" and entry
                    // "a/../../x.txt" give "C:\x.txt", which fails the prefix test.
                    string targetPath = Path.GetFullPath(Path.Combine(destinationRoot, entry.FullName));

                    // Entries whose names climb out of the destination ("..\") are refused.
                    if (!targetPath.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new IOException(string.Format(CultureInfo.InvariantCulture, "Zip entry '{0}' lies outside the destination directory.", entry.FullName));
                    }

                    // Entries ending with a slash are directories.
                    if (entry.FullName.EndsWith("/", StringComparison.Ordinal) || entry.FullName.EndsWith("\\", StringComparison.Ordinal))
                    {
                        // Directory entries only create the folder and are not added to the
                        // returned list.
                        Directory.CreateDirectory(targetPath);
                        continue;
                    }

                    // A file entry may come before its folder's entry, or have none, so the parent
                    // folder is created here.
                    Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                    // Passing true overwrites a file that already exists at the target.
                    entry.ExtractToFile(targetPath, true);
                    extracted.Add(targetPath);
                }
            }

            return extracted;
        }
    }
}
