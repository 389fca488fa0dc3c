namespace Valtenor.Common.FileSystem
{
    using System.Globalization;
    using System.IO;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Helps to choose file names that do not collide with existing ones.
    /// </summary>
    public static class FileNamingHelper
    {
        private static readonly Regex versionSuffixRegex = new Regex(@"^(?<base>.*)_(?<version>\d+)$", RegexOptions.CultureInvariant);

        /// <summary>
        /// Gives the next version of a file name: "name.ext" becomes "name_1.ext", "name_1.ext" becomes
        /// "name_2.ext" and so on; versions whose file already exists on disk are skipped.
        /// </summary>
        /// <param name="fileName">The file name (with or without a directory).</param>
        /// <returns>The next version of the file name.</returns>
        public static string FindNextUntakenVersionOfFileName(string fileName)
        {
            string directory = Path.GetDirectoryName(fileName);
            string extension = Path.GetExtension(fileName);
            string baseName = Path.GetFileNameWithoutExtension(fileName);

            int version = 0;
            Match match = versionSuffixRegex.Match(baseName);
            if (match.Success)
            {
                int parsedVersion;
                if (int.TryParse(match.Groups["version"].Value, NumberStyles.None, CultureInfo.InvariantCulture, out parsedVersion))
                {
                    baseName = match.Groups["base"].Value;
                    version = parsedVersion;
                }
            }

            string candidate;
            do
            {
                version++;
                string candidateName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}{2}", baseName, version, extension);
                candidate = string.IsNullOrEmpty(directory) ? candidateName : Path.Combine(directory, candidateName);
            }
            while (File.Exists(candidate));

            return candidate;
        }
    }
}
