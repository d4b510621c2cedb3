/*
 * Declares VersionStatus, numbered from zero, and AStatus, whose NONE is -1, just below INIT.
 */
namespace WPFLauncher.Manager
{
    public enum VersionStatus
    {
        NONECHANGE = 0,
        NEEDPATCH,
        CHANGE,
        UPDATING
    }

    public enum AStatus
    {
        NONE = -1,
        INIT = 0,
        LOGIN = 1,
        LOGOUT = 2,
        SHUTDOWN = 3,
        BEKICKED = 4,
        LOSENETWORK = 5
    };
}
