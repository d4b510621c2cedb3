/*
 * Holds three string value names; localVersion's value is DisplayVersion, not its own name.
 */
namespace WPFLauncher.Manager
{
    public static class RegKey
    {
        public const string localVersion = "DisplayVersion";
        public const string InstallLocation = "InstallLocation";
        public const string DownloadPath = "DownloadPath";
    }
}
