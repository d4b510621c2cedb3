/*
 * Defines OK as zero, a shared integer result code.
 */
namespace WPFLauncher.Code
{
    public static class PCode
    {
        public const int OK = 0;
    }
}
