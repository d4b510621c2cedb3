/*
 * Shows a modal loading window while a job runs on a background thread. Show builds the window,
 * Initialize stores the job and hooks Loaded, the Loaded handler starts the job, and OnComplete
 * turns the outcome into DialogResult on the UI thread, which closes the dialog. Built with cancel
 * true, the window offers a cancel button and handles Escape; both call the optional handler and
 * close with false, but the window does not stop the job itself. The two waiting helpers block the
 * calling thread, polling a caller's flag until it clears or a timeout passes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Threading;
using WPFLauncher.Common;
using WPFLauncher.Util;
using WPFLauncher.Manager;

namespace WPFLauncher.View.UI
{
    /// <summary>
    /// CustomLoadingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CustomLoadingWindow : BaseWindow
    {
        public string Text
        {
            get { return txtMessage.Text; }
            set { txtMessage.Text = value; }
        }

        private Action m_job;
        private Action cancelEvent;
        /// <summary>
        /// Without cancel, the button's visibility is left unchanged, the handler is not stored and
        /// Escape is not handled.
        /// </summary>
        public CustomLoadingWindow(bool cancel,Action CancelEventHandler = null)
        {
            InitializeComponent();
            if (cancel)
            {
                CancelLoadingButton.Visibility = Visibility.Visible;
                this.cancelEvent = CancelEventHandler;
                PreviewKeyDown += new KeyEventHandler(HandleEsc);
            }
        }

        /// <summary>
        /// Must be called before the window is shown, since the job only starts from the Loaded
        /// event.
        /// </summary>
        public void Initialize(Action job)
        {
            this.m_job = job;
            this.Loaded += CustomLoadingWindow_Loaded;
        }

        void CustomLoadingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The job runs on a thread-pool thread via delegate BeginInvoke. It must not touch UI
            // objects directly; OnComplete's EndInvoke observes an exception from the job.
            m_job.BeginInvoke(OnComplete, null);
        }

        void OnComplete(IAsyncResult ar)
        {
            // A job that throws is reported as failed, as a cancel is.
            bool success = true;
            try
            {
                m_job.EndInvoke(ar);
            }
            catch (Exception e)
            {
                success = false;
                Logger.Default.Error(e.ToString());
            }
            // DialogResult must be set on the UI thread. The IsLoaded check skips a window already
            // closed by cancel or Escape, where setting DialogResult would throw.
            Dispatcher.Invoke(delegate()
            {
                if (this.IsLoaded)
                {
                    DialogResult = success;
                }
            });
        }

        /// <summary>
        /// Blocks until the job completes (true), or throws, or the user cancels or closes (false).
        /// No cancel button is offered here.
        /// </summary>
        public static bool Show(Action job, string mes = "")
        {
            if (string.IsNullOrEmpty(mes))
            {
                mes = Singleton<ResourceManager>.Instance.Get<string>("CUSTOM_LOADING_WINDOW/EMPTY_LOADING");
            }

            var clw = new CustomLoadingWindow(false);
            ControlHelper.SafeSetOwner(clw);
            clw.Initialize(job);
            clw.Text = mes;
            return clw.ShowDialog() == true;
        }

        /// <summary>
        /// Returns the window with its owner and text but no job, so nothing starts on Loaded; the
        /// caller decides how to show and close it.
        /// </summary>
        public static Window Create(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                message = Singleton<ResourceManager>.Instance.Get<string>("CUSTOM_LOADING_WINDOW/EMPTY_LOADING");
            }
            var clw = new CustomLoadingWindow(false);
            ControlHelper.SafeSetOwner(clw);
            clw.Text = message;
            return clw;
        }

        private void CancelLoading(object sender, RoutedEventArgs e)
        {
            if (cancelEvent != null)
                cancelEvent();
            this.DialogResult = false;
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (cancelEvent != null)
                    cancelEvent();
                this.DialogResult = false;
            }
        }

        /// <summary>
        /// 等待响应
        /// </summary>
        /// <param name="waiting"></param>
        /// <param name="timeout"></param>
        public static void WaitingForResponse(ref bool waiting, long timeout)
        {
            // File time counts 100-nanosecond ticks, so timeout is in milliseconds: 3000 gives
            // 30,000,000 ticks, three seconds. The flag is read through the ref on every pass, so
            // another thread clearing it ends the wait within one 500 ms sleep.
            long timeStart = DateTime.Now.ToFileTimeUtc();
            while (waiting && DateTime.Now.ToFileTimeUtc() < timeStart + timeout * 10000)
            {
                Thread.Sleep(500);
            }
            return;
        }
        /// <summary>
        /// 等待响应的短时间版本
        /// </summary>
        /// <param name="waiting"></param>
        /// <param name="timeout"></param>
        public static void MinimumWaitingForResponse(ref bool waiting, long timeout)
        {
            // Same wait, polling every 10 ms, so a cleared flag is noticed sooner at the cost of
            // more wake-ups.
            long timeStart = DateTime.Now.ToFileTimeUtc();
            while (waiting && DateTime.Now.ToFileTimeUtc() < timeStart + timeout * 10000)
            {
                Thread.Sleep(10);
            }
            return;
        }
    }
}
