/*
 * Runs the update window. It shows a background image and a status line with the patch download
 * percentage, and a worker thread refreshes that line. Once StartAnimation is called, it plays
 * frame animations from numbered PNG files. The status thread waits until BgAnimation exists and
 * only updates while it is not paused, so PauseAnimation also freezes the text. OnClosing decides
 * whether a close goes ahead: while a download runs it asks the user to confirm, and it pauses the
 * download and both animations while the dialog is open.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using WPFLauncher.Util;
using WPFLauncher.Manager;
using WPFLauncher.Common;

namespace WPFLauncher.LauncherUpdateManager
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : BaseWindow
    {
        /// <summary>
        /// Four frames of the status text. The format slot takes the download percent, and the
        /// trailing dots grow by one per frame, padded with spaces so the text keeps the same
        /// width.
        /// </summary>
        public string[] m_states = new string[] { "更 新 下 载 中 {0}%   ", "更 新 下 载 中 {0}%.  ", "更 新 下 载 中 {0}%.. ", "更 新 下 载 中 {0}%..." };
        /// <summary>
        /// Per-frame time; each animation's length is its frame count times this value.
        /// </summary>
        const int ONEFRAMEMS = 50;

        /// <summary>
        /// Set only in StartAnimation and null until then; the status thread in InitUI waits for it
        /// to become non-null.
        /// </summary>
        AnimationHandler BgAnimation;
        AnimationHandler LoopAnimation;

        /// <summary>
        /// Frame numbers passed to GetImgList. The end values are exclusive, so the background uses
        /// frames 1 to 115 and the loop uses frames 1 to 34.
        /// </summary>
        const int START = 1;
        const int BG_END = 116;
        const int LOOP_END = 35;

        public MainWindow(string arg)
        {
            InitializeComponent();

            InitUI();
        }

        public void PauseAnimation()
        {
            if (BgAnimation != null)
            {
                BgAnimation.IsPause = true;
            }

            if (LoopAnimation != null)
            {
                LoopAnimation.IsPause = true;
            }
        }

        private void ResumeAnimation()
        {
            if (BgAnimation != null)
            {
                BgAnimation.IsPause = false;
            }

            if (LoopAnimation != null)
            {
                LoopAnimation.IsPause = false;
            }
        }

        private void InitUI()
        {
            var baseDir = System.AppDomain.CurrentDomain.BaseDirectory;

            BitmapImage bgImage = new BitmapImage();
            bgImage.BeginInit();
            // Shows the first background frame as a still image until StartAnimation runs.
            bgImage.UriSource = new Uri(baseDir + "\\Image\\Bg\\1.png");
            bgImage.EndInit();
            bg.Source = bgImage;

            // DownloadValue is scaled by 100 and truncated, so 0.457 shows as 45%.
            state.Text = String.Format(m_states[0], (int)(Singleton<PatchDownloadManager>.Instance.DownloadValue * 100));

            Visibility = System.Windows.Visibility.Visible;

            // Setting Topmost around Show brings the window to the front without leaving it always
            // on top.
            Topmost = true;
            Show();
            Topmost = false;

            // Worker that redraws the status text every 300 ms; its loop never exits.
            Singleton<ThreadManager>.Instance.Create(() =>
                {
                    int last = 0;
                    while (true)
                    {
                        if (BgAnimation == null)
                        {
                            Thread.Sleep(300);
                            continue;
                        }
                        if (!BgAnimation.IsPause)
                        {
                            // The text is set on the main thread because WPF controls belong to
                            // it. The frame index also advances there and wraps with the modulo,
                            // giving 0, 1, 2, 3, 0 and so on.
                            Singleton<ThreadManager>.Instance.CallInMainThread(() =>
                                {
                                    state.Text = String.Format(m_states[last++], (int)(Singleton<PatchDownloadManager>.Instance.DownloadValue * 100));
                                    last %= m_states.Length;
                                });
                        }
                        Thread.Sleep(300);
                    }
                    
                });
        }

        public void StartAnimation()
        {
            var baseDir = System.AppDomain.CurrentDomain.BaseDirectory;

            // 115 frames at 50 ms give a length of 5750 ms, and the loop's 34 frames give 1700 ms.
            // Both animations draw into the same bg image.
            string[] fileNameList = GetImgList(baseDir + "\\Image\\Bg\\", START, BG_END);
            BgAnimation = new AnimationHandler(bg, fileNameList, fileNameList.Length * ONEFRAMEMS);

            string[] loopImgs = GetImgList(baseDir + "\\Image\\LoopAnimation\\", START, LOOP_END);
            LoopAnimation = new AnimationHandler(bg, loopImgs, loopImgs.Length * ONEFRAMEMS);

 
            // Endless worker. Each round plays the background animation a random 2 to 5 times (the
            // upper bound of Next is exclusive), then plays the loop animation once.
            Singleton<ThreadManager>.Instance.Create(() =>
            {
                Random rand = new Random();
                while (true)
                {
                    int k = rand.Next(2, 6);

                    for (int i = k; i > 0; i--)
                    {
                        BgAnimation.SyncStartOnceRendering();
                    }
                    LoopAnimation.SyncStartOnceRendering();
                }
            });

        }

        /// <summary>
        /// Builds path + number + ".png" for each number from start up to end - 1; if end equals
        /// start, the result is an empty array.
        /// </summary>
        private string[] GetImgList(string path, int start, int end)
        {
            string[] imgs = new string[end - start];
            for (int i = start; i < end; i++)
            {
                imgs[i - start] = path + i + ".png";
            }

            return imgs;
        }

        /// <summary>
        /// 最小化按键的响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void minimizeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between minimized and normal, so the same button also restores the window.
            if (this.WindowState != WindowState.Minimized)
            {
                this.WindowState = WindowState.Minimized;
            }
            else
            {
                this.WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// 退出按键的响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 完成窗口拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void WindowDrag(object sender, MouseButtonEventArgs args)
        {
            this.DragMove();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Once UpdateManager has set isClose, the close is let through without any checks.
            if (Singleton<UpdateManager>.Instance.isClose)
            {
                base.OnClosing(e);
                return;
            }

            // After the update has completed, the window refuses to close.
            if (Singleton<PatchDownloadManager>.Instance.m_updateComplete)
            {
                e.Cancel = true;
            }
            else
            {
                // Pausing here stops the status thread from redrawing. If no download is running,
                // the close goes ahead and the animations stay paused.
                PauseAnimation();

                if (Singleton<PatchDownloadManager>.Instance.FileDown != null &&
                    Singleton<PatchDownloadManager>.Instance.FileDown.AllowedToRun)
                {
                    // The download is held while the user decides, and is then either cancelled or
                    // resumed.
                    Singleton<PatchDownloadManager>.Instance.FileDown.Pause();

                    if (CustomMessageBox.ShowOKCancel(this, Singleton<ResourceManager>.Instance.GetString("UPDATE/CONFORM_EXIT"), "",
                        Singleton<ResourceManager>.Instance.GetString("UPDATE/OK"), Singleton<ResourceManager>.Instance.GetString("UPDATE/CANCEL"), "")
                        == MessageBoxResult.OK)
                    {
                        // isClose is read again after the modal dialog returns, so a change made
                        // while the dialog was open is honoured.
                        if (Singleton<UpdateManager>.Instance.isClose)
                        {
                            base.OnClosing(e);
                            return;
                        }
                        Singleton<PatchDownloadManager>.Instance.FileDown.Cancel();
                        // On OK, the download is cancelled and the program is shut down with code
                        // 0.
                        Singleton<UpdateManager>.Instance.DoShutdown(0);
                    }
                    else
                    {
                        if (Singleton<UpdateManager>.Instance.isClose)
                        {
                            base.OnClosing(e);
                            return;
                        }
                        e.Cancel = true;

                        // The download is resumed only if it did not complete while the dialog was
                        // open.
                        if (!Singleton<PatchDownloadManager>.Instance.m_updateComplete)
                        {
                            Singleton<PatchDownloadManager>.Instance.FileDown.Resume();
                        }

                        ResumeAnimation();
                    }
                }
            }
        }
    }

}
