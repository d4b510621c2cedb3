using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using WPFLauncher.Util;

namespace WPFLauncher.View
{
    /// <summary>
    /// MainUpdateView.xaml 的交互逻辑
    /// </summary>
    public partial class MainUpdateView : BaseWindow
    {
        /// <summary>
        /// Shows the installed and newest version from UpdateManager and its notice text. The
        /// values are read once here, so later changes in UpdateManager are not reflected while the
        /// window is open.
        /// </summary>
        public MainUpdateView()
        {
            InitializeComponent();
            currentVersion.Text = "当前版本：" + Singleton<UpdateManager>.Instance.LocalVersion;
            newestVersion.Text = "最新版本：" + Singleton<UpdateManager>.Instance.NewestVersion;
            updateContent.Text = Singleton<UpdateManager>.Instance.UpdateNotice;
        }

        private void OpenUpdateNotice(object sender, RoutedEventArgs e)
        {
            try
            {
                // Process.Start hands the URL to the shell, which opens the default browser. A
                // missing browser or a bad URL throws, and that is only logged, so the click then
                // does nothing visible.
                System.Diagnostics.Process.Start(Singleton<ConfigManager>.Instance.UpdateQA.UpdateNoticeUrl); 
            }
            catch (Exception ex)
            {
                Logger.Default.Debug("打开浏览器失败：" + ex.ToString());//打开URL失败
            }
        }

        /// <summary>
        /// Event of Ok Button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and works only when it was opened with
            // ShowDialog; on a window opened with Show it throws.
            DialogResult = true;
        }

        #region 事件
        /// <summary>
        /// 窗口拖动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void WindowDrag(object sender, MouseButtonEventArgs args)
        {
            DragMove();
        }

        /// <summary>
        /// Event of Lost Focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MessageBoxLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
           // Topmost follows keyboard focus, so the dialog stays on top only while it is active.
           Topmost = false;
        }

        /// <summary>
        /// Event when Get Focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MessageBoxGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
           Topmost= true;
        }

        /// <summary>
        /// Event of Close Button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion
    }
}
