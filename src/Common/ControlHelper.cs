using System;
using System.Linq;
using System.Windows;
using WPFLauncher.Util;

namespace WPFLauncher.Common
{
    public static class ControlHelper
    {
        /// <summary>
        /// Sets the owner, or with no owner the application's top window, but only to another
        /// window that is already shown. It never throws.
        /// </summary>
        public static void SafeSetOwner(Window window, Window owner = null)
        {
            try
            {
                if (owner == null)
                {
                    owner = GetTopWindow(true);
                }
                if (owner != null && owner != window && owner.IsVisible)
                {
                    window.Owner = owner;
                }
            }
            catch (Exception e)
            {
                Logger.Default.Error(e, "SafeSetOwner Failed");
            }
        }

        /// <summary>
        /// The application's active window, else its last window (only a visible one when
        /// visibleOnly is set); null when there is none. Looked up on the UI thread, so worker
        /// threads may call it.
        /// </summary>
        public static Window GetTopWindow(bool visibleOnly)
        {
            Application app = Application.Current;
            if (app == null)
            {
                return null;
            }
            Window top = null;
            app.Dispatcher.Invoke(delegate
            {
                Window[] windows = app.Windows.Cast<Window>().ToArray();
                top = windows.FirstOrDefault(w => w.IsActive) ?? windows.LastOrDefault(w => !visibleOnly || w.IsVisible);
            });
            return top;
        }
    }
}
