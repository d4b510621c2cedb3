/*
 * Checks that FileHandler's copy and move resolve bare file names against the folder given to
 * SetWorkDir, and restores the previous work directory afterwards.
 */
using System.IO;
using WPFLauncher.Util;
using Xunit;

namespace Updater.Tests
{
    public class FileHandlerTests
    {
        [Fact]
        public void CopyAndMoveTakeAPlainFileNameInTheCurrentFolder()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            // The work directory is process-wide, so it is saved here for the finally block to put
            // back for later tests.
            string workDir = FileHandler.GetWorkDir();
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            try
            {
                FileHandler.SetWorkDir(folder);
                Assert.True(FileHandler.CopyFile("a.txt", "b.txt"));
                FileHandler.MoveFile("b.txt", "c.txt");
                Assert.Equal("a", File.ReadAllText(Path.Combine(folder, "c.txt")));
            }
            finally
            {
                FileHandler.SetWorkDir(workDir);
            }
        }
    }
}
