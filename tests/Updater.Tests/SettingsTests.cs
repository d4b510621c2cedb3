/*
 * Checks that SwitchConfig and UpdateConfig write default files when missing, that FINAL_04 gives
 * an https config URL, and that NeedDisplayUpdate set through one Create call is seen by the next.
 */
using System.IO;
using WPFLauncher.Manager;
using WPFLauncher.Util;
using Xunit;

namespace Updater.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsAreCreatedWithTheirDefaultsAndKeepWhatIsSet()
        {
            TestEnvironment.Init();
            string switchFile = LocalDataHelper.ApplicationConfigPath + @"switch.conf";
            // Deleting both files makes Create start from defaults, whatever earlier tests left
            // behind.
            File.Delete(switchFile);
            File.Delete(LocalDataHelper.ApplicationConfigPath + "/update.conf");

            Assert.Equal(SwitchConfig.RELEASE, SwitchConfig.Create().Switch);
            Assert.Contains(SwitchConfig.RELEASE, File.ReadAllText(switchFile));

            File.WriteAllText(switchFile, "{\"Switch\":\"FINAL_04\"}");
            SwitchConfig.Create();
            Assert.StartsWith("https://", UrlConfig.configFile);

            Assert.False(UpdateConfig.Create().NeedDisplayUpdate);
            UpdateConfig.Create().NeedDisplayUpdate = true;
            Assert.True(UpdateConfig.Create().NeedDisplayUpdate);
        }
    }
}
