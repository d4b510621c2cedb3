using System;
using System.Runtime.InteropServices;
using System.Windows;
using WPFLauncher.View.UI;
using WPFLauncher.Common;
using WPFLauncher.View;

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

    public enum ProcessType
    {
        GameProcess,
        UpdateProcess,
        SevenZip,
        OtherProcess
    }
}
