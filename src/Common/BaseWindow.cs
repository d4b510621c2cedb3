using System.Windows;

namespace WPFLauncher.Common
{
    /// <summary>
    /// Root element of every window of the updater.
    /// </summary>
    public class BaseWindow : Window
    {
        /// <summary>
        /// Shows the window modally over the application's top window and returns ShowDialog's
        /// result, so the window may set DialogResult.
        /// </summary>
        public bool? ShowAppDialog()
        {
            ControlHelper.SafeSetOwner(this);
            return ShowDialog();
        }
    }
}
