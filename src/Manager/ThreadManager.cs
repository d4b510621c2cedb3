using System;
using System.Threading;
using System.Windows;
using WPFLauncher.Common;

namespace WPFLauncher.Manager
{
    public class ThreadManager : Singleton<ThreadManager>
    {
        /// <summary>
        /// Runs the action on a new background thread, which does not keep the process alive.
        /// </summary>
        public void Create(Action action)
        {
            Thread thread = new Thread(() => action());
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Runs the action on the WPF UI thread and returns once it has run; on the UI thread it
        /// runs at once.
        /// </summary>
        public void CallInMainThread(Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }
    }
}
