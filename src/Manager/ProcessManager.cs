using System.Diagnostics;
using WPFLauncher.Common;

namespace WPFLauncher.Manager
{
    /// <summary>
    /// A process that keeps the kind of work it was made for.
    /// </summary>
    public class CustomProcess : Process
    {
        public ProcessType Type { get; set; }
    }

    public class ProcessManager : Singleton<ProcessManager>
    {
        /// <summary>
        /// Returns the process, not yet started, with no window, no shell and no redirected
        /// output.
        /// </summary>
        public CustomProcess CreateProcess(string cmd, string args, ProcessType type)
        {
            CustomProcess process = new CustomProcess();
            process.Type = type;
            process.StartInfo.FileName = cmd;
            process.StartInfo.Arguments = args;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = false;
            return process;
        }
    }
}
