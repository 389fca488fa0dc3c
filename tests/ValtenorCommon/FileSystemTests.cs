/*
 * Runs DefaultFileSystem through creating folders and writing a UTF-8 text file with mixed line
 * endings. It reads the file back as lines and deletes it twice. The second delete stays quiet
 * only when the flag is false.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Valtenor.Common.FileSystem;
using Xunit;

namespace Tests.ValtenorCommon {
    public class FileSystemTests {
        [Fact]
        public void WrittenTextIsReadBackAsLinesAndMissingFileDeletionFollowsTheFlag() {
            string dir = Path.Combine(Path.GetTempPath(), "fs-test-" + Guid.NewGuid().ToString("N"));
            IFileSystem fileSystem = new DefaultFileSystem();
            try {
                fileSystem.EnsureDirectoryExists(dir);
                // The folder of a bare file name is the current folder.
                fileSystem.EnsureDirectoryExists(Path.GetDirectoryName("map.png"));
                string file = Path.Combine(dir, "script.txt");

                fileSystem.WriteFile(file, "first line\r\nsecond line\nthird", Encoding.UTF8);

                Assert.True(fileSystem.DoesFileExist(file));
                // Both \r\n and \n split lines, and the last line is returned even without a
                // terminator.
                Assert.Equal(new[] { "first line", "second line", "third" }, fileSystem.ReadFileAsStringLines(file).ToArray());

                fileSystem.DeleteFile(file, false);
                Assert.False(fileSystem.DoesFileExist(file));
                // Deleting a missing file with false does nothing; with true it throws
                // FileNotFoundException.
                fileSystem.DeleteFile(file, false);
                Assert.Throws<FileNotFoundException>(() => fileSystem.DeleteFile(file, true));
            } finally {
                Directory.Delete(dir, true);
            }
        }
    }
}
