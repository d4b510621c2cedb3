/*
 * Checks that UpdateManager.Init fills errorMsg from the string table and that an unknown key
 * gives null. It also checks that Logger writes debug lines and failed assertions to updater.log,
 * while a passing Assert writes nothing.
 */
using System;
using System.IO;
using System.Linq;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using WPFLauncher.Util;
using Xunit;

namespace Updater.Tests
{
    public class ResourceAndLogTests
    {
        [Fact]
        public void InitFillsTheErrorMessagesFromTheStringTable()
        {
            TestEnvironment.Init();
            var errorMsg = Singleton<UpdateManager>.Instance.errorMsg;

            // Exactly keys 1 to 5 must exist, each with non-empty text, and the DISK_ERROR text
            // must match its entry in the table.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, errorMsg.Keys.OrderBy(k => k));
            Assert.All(errorMsg.Values, text => Assert.False(string.IsNullOrEmpty(text)));
            Assert.Equal(Singleton<ResourceManager>.Instance.GetString("UPDATE/DISK_ERROR"), errorMsg[ErrorCode.DISK_ERROR]);
        }

        [Fact]
        public void AMissingKeyGivesTheDefault()
        {
            Assert.Null(Singleton<ResourceManager>.Instance.GetString("UPDATE/NO_SUCH_KEY"));
        }

        [Fact]
        public void LinesLandInTheLogFileAndOnlyAFailedAssertLogs()
        {
            TestEnvironment.Init();
            // Fresh GUIDs keep these lines from matching text left in the log by earlier runs.
            string line = Guid.NewGuid().ToString();
            string passed = Guid.NewGuid().ToString();
            string failed = Guid.NewGuid().ToString();

            Logger.Default.Debug("line {0}", line);
            Logger.Default.Assert(true, passed);
            Logger.Default.Assert(false, failed);
            // The flush makes NLog write pending lines before the file is read.
            NLog.LogManager.Flush();

            string log;
            // FileShare.ReadWrite lets the file open while the logger may still hold it for
            // writing.
            using (var stream = new FileStream(LocalDataHelper.LogPath + "updater.log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                log = new StreamReader(stream).ReadToEnd();
            }
            Assert.Contains("line " + line, log);
            Assert.DoesNotContain(passed, log);
            Assert.Contains("ERROR " + failed, log);
        }
    }
}
