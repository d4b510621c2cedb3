using System;
using System.Diagnostics;

namespace WPFLauncher.Util
{
    public class FileVersionHelper
    {
        public static string GetVersion(string executablePath = null)
        {
            try
            {
                // A null or empty path gives the running assembly's AssemblyVersion, which can
                // differ from its file version.
                if (string.IsNullOrEmpty(executablePath))
                {
                    return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }
                else
                {
                    return FileVersionInfo.GetVersionInfo(executablePath).FileVersion;
                }

            }
            catch (Exception e)
            {
                Logger.Default.Error(e, "GetVersion Exception");
                return "0.0.0.0";
            }
        }

        public static void Test()
        {
            Logger.Default.Debug(GetVersion(Common.Singleton<Manager.UpdateManager>.Instance.UpdaterFileName));
            Logger.Default.Debug(GetVersion());
        }
    }
}
