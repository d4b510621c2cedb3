using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using WPFLauncher.View.UI;
using WPFLauncher.Common;
using WPFLauncher.View;
using WPFLauncher.Util;

namespace WPFLauncher.Manager
{
    // for passing exception information
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MiniDumpExceptionInformation
    {
        public uint ThreadId;
        public IntPtr ExceptionPointers;
        /// <summary>
        /// Marshalled as a 4-byte Win32 BOOL, not a 1-byte value.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool ClientPointers;
    }

    /// <summary>
    /// Logs an unhandled exception and writes a minidump of the process to DumpPath. Windows only.
    /// </summary>
    public class DumpManager : Singleton<DumpManager>
    {
        private const uint MINIDUMP_NORMAL = 0;

        [DllImport("dbghelp.dll", SetLastError = true)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, uint processId, SafeHandle hFile, uint dumpType, ref MiniDumpExceptionInformation exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        /// <summary>
        /// Creates the local folders first, so the dump and the log have somewhere to go.
        /// </summary>
        public void SetUnhandledException()
        {
            LocalDataHelper.Init();
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Default.Fatal(e.ExceptionObject as Exception, "Unhandled Exception");
            WriteDump();
        }

        /// <summary>
        /// Runs on the failing thread inside the handler, so the exception pointers are still
        /// those of the exception.
        /// </summary>
        private void WriteDump()
        {
            string fileName = LocalDataHelper.DumpPath + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".dmp";
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                MiniDumpExceptionInformation info = new MiniDumpExceptionInformation();
                info.ThreadId = GetCurrentThreadId();
                info.ExceptionPointers = Marshal.GetExceptionPointers();
                info.ClientPointers = false;
                Process process = Process.GetCurrentProcess();
                if (!MiniDumpWriteDump(process.Handle, (uint)process.Id, stream.SafeFileHandle, MINIDUMP_NORMAL, ref info, IntPtr.Zero, IntPtr.Zero))
                {
                    Logger.Default.Error("MiniDumpWriteDump Failed: {0}", Marshal.GetLastWin32Error());
                }
            }
        }
    }

    public enum ProcessType
    {
        GameProcess,
        UpdateProcess,
        SevenZip,
        OtherProcess
    }
}
