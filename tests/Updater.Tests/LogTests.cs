/*
 * Checks the log posts sent to a local patch server. Update logs carry the given fields plus the
 * updater, .NET and OS versions. A crash report is posted before LogLauncherOp returns. Other
 * launcher ops arrive later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using WPFLauncher;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using WPFLauncher.Stubs;
using WPFLauncher.Util;
using Xunit;

namespace Updater.Tests
{
    public class LogTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so every test gets its own server on a free
        /// loopback port, and Dispose stops it.
        /// </summary>
        private readonly PatchServer m_server = TestEnvironment.StartServer();

        public LogTests()
        {
            TestEnvironment.UseLocalUrls(m_server);
        }

        public void Dispose()
        {
            m_server.Stop();
        }

        [Fact]
        public void AnUpdateRunIsReportedWithThePublicData()
        {
            // LogManager.Init must run before LogUpdate, and it is expected to set UpdateManager's
            // isLogInit flag.
            Singleton<LogManager>.Instance.Init();
            Assert.True(Singleton<UpdateManager>.Instance.isLogInit);

            Singleton<LogManager>.Instance.LogUpdate("1.0.9.0", "1000", "1", "1060", "60");

            // Single fails if the update log was posted zero times or more than once.
            string body = m_server.Logs.Single(log => log.Path == "/salog/update").Body;
            JsonElement data = JsonDocument.Parse(body).RootElement.GetProperty("op_data");
            Assert.Equal("1.0.9.0", data.GetProperty("version").GetString());
            Assert.Equal("1000", data.GetProperty("start_time").GetString());
            Assert.Equal("1", data.GetProperty("status").GetString());
            Assert.Equal("1060", data.GetProperty("end_time").GetString());
            Assert.Equal("60", data.GetProperty("cost_time").GetString());
            Assert.Equal(FileVersionHelper.GetVersion(), data.GetProperty("updater_version").GetString());
            Assert.Equal(EnvirObtainer.GetNetVersion(), data.GetProperty("net_version").GetString());
            Assert.False(string.IsNullOrEmpty(data.GetProperty("os_version").GetString()));
        }

        [Fact]
        public void ACrashReportIsPostedAtOnceAndOtherLogsLater()
        {
            Web.LogLauncherOp("crash_report", new Dictionary<string, string> { { "reason", "boom" }, { "detail", null }, { "file", "C:\\a \"b\"" } });

            string body = m_server.Logs.Single(log => log.Path == "/salog").Body;
            JsonElement request = JsonDocument.Parse(body).RootElement;
            Assert.Equal("crash_report", request.GetProperty("type").GetString());
            // The data field holds JSON as a string, so it is parsed a second time. The null
            // detail must come back as an empty string, and the backslash and quotes in the path
            // must come back unchanged.
            JsonElement data = JsonDocument.Parse(request.GetProperty("data").GetString()).RootElement;
            Assert.Equal("boom", data.GetProperty("reason").GetString());
            Assert.Equal("", data.GetProperty("detail").GetString());
            Assert.Equal("C:\\a \"b\"", data.GetProperty("file").GetString());

            Web.LogLauncherOp("launch", new Dictionary<string, string> { { "step", "start" } });
            // A non-crash op is not posted at once, so the test polls for up to 5000 ms until a
            // second /salog entry appears.
            Assert.True(SpinWait.SpinUntil(() => m_server.Logs.Count(log => log.Path == "/salog") == 2, 5000));
            Assert.Contains("launch", m_server.Logs.Last().Body);
        }
    }
}
