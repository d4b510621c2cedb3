using System;
using System.IO;
using System.Reflection;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using WPFLauncher.Stubs;
using WPFLauncher.Util;
using Xunit;

namespace Updater.Tests
{
    public class CheckUpdateTests : IDisposable
    {
        // Served in ordinal name order, so 1.0.10.0 comes first and only ComVersion puts it last.
        private static readonly (string Name, byte[] Data)[] PATCHES =
        {
            ("1.0.9.0_a.zip", TestEnvironment.Bytes(300, 9)),
            ("1.0.10.0_b.zip", TestEnvironment.Bytes(400, 10))
        };

        private readonly PatchServer m_server = TestEnvironment.StartServer(PATCHES);
        private readonly UpdateManager m_update = Singleton<UpdateManager>.Instance;

        public CheckUpdateTests()
        {
            TestEnvironment.Init();
            foreach (var patch in PATCHES)
            {
                File.Delete(LocalDataHelper.UpdatePath + patch.Name);
            }
        }

        public void Dispose()
        {
            m_server.Stop();
        }

        /// <summary>
        /// update_qa.conf's UpdateVersionUrl at the server, then the private GetVersion that the
        /// WPF start reaches.
        /// </summary>
        private void GetVersion(string path)
        {
            UpdateConfigQA qa = UpdateConfigQA.Create();
            qa.UpdateVersionUrl = m_server.Url + path;
            qa.Save();
            Singleton<ConfigManager>.Instance.InitUpdateConfig();
            typeof(UpdateManager).GetMethod("GetVersion", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_update, new object[] { null });
        }

        [Fact]
        public void TheVersionListGivesTheNewestVersionAndTheStatus()
        {
            GetVersion("/patchlist");
            Assert.Equal("1.0.10.0", m_update.NewestVersion);
            Assert.Equal(new[] { "1.0.9.0", "1.0.10.0" }, m_update.VersionList);
            Assert.Equal(VersionStatus.CHANGE, m_update.CheckVersion());

            foreach (var patch in PATCHES)
            {
                File.WriteAllBytes(LocalDataHelper.UpdatePath + patch.Name, patch.Data);
            }
            Assert.Equal(VersionStatus.NEEDPATCH, m_update.CheckVersion());

            m_update.LocalVersion = m_update.NewestVersion;
            Assert.Equal(VersionStatus.NONECHANGE, m_update.CheckVersion());
        }

        [Fact]
        public void ADownloadedPatchWithTheWrongMd5IsNotInstallable()
        {
            GetVersion("/patchlist");
            File.WriteAllBytes(LocalDataHelper.UpdatePath + PATCHES[0].Name, PATCHES[0].Data);
            File.WriteAllBytes(LocalDataHelper.UpdatePath + PATCHES[1].Name, PATCHES[0].Data);

            Assert.False(m_update.CheckPatch());
            Assert.Equal(VersionStatus.CHANGE, m_update.CheckVersion());
        }

        [Fact]
        public void NoVersionListLeavesTheNewestVersionEmpty()
        {
            GetVersion("/no_patchlist");
            Assert.Equal("", m_update.NewestVersion);
        }

        [Fact]
        public void VersionsCompareByTheirNumbers()
        {
            ComVersion compare = new ComVersion();
            Assert.True(compare.Compare("1.0.10.0", "1.0.9.0") > 0);
            Assert.True(compare.Compare("1.0", "1.0.0") < 0);
            Assert.Equal(0, compare.Compare("1.x", "0.0.0.0"));

            Assert.True(UpdateManager.CheckVersionFormat("1.0"));
            Assert.False(UpdateManager.CheckVersionFormat("1"));
            Assert.False(UpdateManager.CheckVersionFormat("1.0.a"));
        }

        [Fact]
        public void TheLowestMainVersionStartsTheNewestMainSeries()
        {
            m_update.VersionList = new System.Collections.Generic.List<string> { "1.0.9.0", "1.1.0.0", "1.1.1.0" };
            m_update.NewestVersion = "1.1.1.0";
            Assert.Equal("1.1.0.0", m_update.GetLowestMainVersion());

            m_update.VersionList = new System.Collections.Generic.List<string> { "1.0.9.0", "1.0.10.0" };
            m_update.NewestVersion = "1.0.10.0";
            Assert.Equal("1.0.9.0", m_update.GetLowestMainVersion());
        }
    }
}
