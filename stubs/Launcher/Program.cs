// Stand-in for the game launcher MC.exe, which UpdateManager.OnInstallComplate starts as
// "MC.exe UpdateComplete" once the updater is done. It prints its arguments and exits 0.
using System;

namespace WPFLauncher.Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("MC.exe " + string.Join(" ", args));
            return 0;
        }
    }
}
