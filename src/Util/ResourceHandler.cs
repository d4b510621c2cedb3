/*
 * Reports whether a WPF resource URI resolves by opening and at once disposing its stream. An
 * IOException, raised for a missing resource, becomes false.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Resources;

namespace WPFLauncher.Util
{
    public static class ResourceHandler
    {
        public static bool CanLoadResource(Uri uri)
        {
            try
            {
                Application.GetResourceStream(uri)?.Stream.Dispose();
                return true;
            }
            catch (IOException )
            {
                return false;
            }
        }
    }
}
