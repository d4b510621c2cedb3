/*
 * Defines the per-user folder layout under the local application data folder and creates those
 * folders in Init. Every path ends in a backslash so names can be appended directly.
 */
using System;

namespace WPFLauncher.Util
{
    using WPFLauncher.Common;

    public class LocalDataHelper
    {
        public static string SLASH = "\\";
        /// <summary>
        /// Static fields initialise in declaration order, and each one builds on those above it.
        /// Moving one above its base would concatenate an unset null, which becomes "".
        /// </summary>
        public static string LocalApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + SLASH;
        public static string LocalDataRootPath = LocalApplicationDataPath + "Zenvalor" + SLASH + "MCLauncher" + SLASH;
        public static string ConfigPath = LocalDataRootPath + "config" + SLASH;
        public static string ApplicationConfigPath = ConfigPath + "app" + SLASH;
        public static string LogPath = LocalDataRootPath + "log\\updater" + SLASH;
        public static string UpdatePath = LocalDataRootPath + "update" + SLASH;
        public static string DumpPath = LocalDataRootPath + "dump\\updater" + SLASH;
        public static string UpdaterTempPath = LocalDataRootPath + "UpdaterTemp" + SLASH;

        /// <summary>
        /// Failures are logged by CreateDirEx and not thrown. Creating a folder also creates its
        /// missing parents.
        /// </summary>
        public static void Init()
        {
            FileHandler.CreateDirEx(LocalDataRootPath);
            FileHandler.CreateDirEx(ConfigPath);
            FileHandler.CreateDirEx(ApplicationConfigPath);
            FileHandler.CreateDirEx(LogPath);
            FileHandler.CreateDirEx(UpdatePath);
            FileHandler.CreateDirEx(DumpPath);
        }
    }
}
