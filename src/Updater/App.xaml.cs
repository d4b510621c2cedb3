/*
 * Starts the updater process. It sets the working folder, hooks the crash dump handler, stores the
 * arguments on UpdateManager and takes a named mutex keyed by the first argument, so a second copy
 * started with the same argument exits. With no arguments it exits if an update is already
 * running, otherwise waits for the launcher to close and then checks for updates. With arguments,
 * the first one chooses between installing patches behind a loading window, a main update check
 * and a small update.
 */
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using WPFLauncher.View;
using WPFLauncher.View.UI;
using System.Net;

namespace Updater
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : System.Windows.Application
    {
        // Held for the life of the process, so a garbage collection cannot release the mutexes.
        private static System.Threading.Mutex m_taskMutex;
        private static System.Threading.Mutex m_updatingMutex;

        /// <summary>
        /// The mutex is owned on creation, and isNew is true only if no mutex of that name existed.
        /// With arguments, the name is the assembly name, a space and the first argument, so copies
        /// started with different first arguments can run side by side.
        /// </summary>
        private bool CheckIsNewCreate(string[] startArgs)
        {
            string appName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            bool isNew = false;
            if (startArgs.Length > 0)
                m_taskMutex = new System.Threading.Mutex(true, appName + " " + startArgs[0], out isNew);
            else
                m_taskMutex = new System.Threading.Mutex(true, appName, out isNew);
            return isNew;
        }

        /// <summary>
        /// Returns true only if this call created the mutex named MC_Updater.
        /// </summary>
        private bool CheckIsUpdating()
        {
            bool result = false;
            m_updatingMutex = new System.Threading.Mutex(true, "MC_Updater", out result);
            return result;
        }

        private void InitWorkingPath()
        {
            // StartupPath is the executable's folder, so relative paths resolve there even when
            // the process is started from elsewhere.
            Directory.SetCurrentDirectory(System.Windows.Forms.Application.StartupPath);
        }

        private void OnLaunchApp(object sender, StartupEventArgs startUpArgs)
        {
            // With explicit shutdown, closing a window does not end the process; only a Shutdown
            // call does.
            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            InitWorkingPath();

            // The dump handler is hooked before any other step that could throw.
            Singleton<DumpManager>.Instance.SetUnhandledException();
            Singleton<UpdateManager>.Instance.CmdArg = startUpArgs.Args;

            // CmdArg is the array just stored, so the mutex name uses the same first argument the
            // switch below reads.
            if (!CheckIsNewCreate(Singleton<UpdateManager>.Instance.CmdArg))
            {
                Shutdown(-1);
                return; //이미 업데이트 중입니다.
            }

            // These settings raise the per-host connection limit, clear the default proxy and turn
            // off Expect: 100-continue for later web requests.
            ServicePointManager.DefaultConnectionLimit = 512;
            WebRequest.DefaultWebProxy = null;
            ServicePointManager.Expect100Continue = false;
            if (0 == startUpArgs.Args.Length)
            {
                if (true == Singleton<UpdateManager>.Instance.IsUpdating())
                {
                    System.Windows.Application.Current.Shutdown(-1);
                    return;
                }

                if (true == Singleton<UpdateManager>.Instance.IsRunLauncher())
                {
                    bool isShutdown = false;
                    // Polls up to 100 times, 100 ms apart, for about ten seconds in all.
                    for (int i = 0; i < 100; ++i)
                    {
                        if (false == Singleton<UpdateManager>.Instance.IsRunLauncher())
                        {
                            isShutdown = true;
                            break;
                        }
                        Thread.Sleep(100);
                    }

                    // If the launcher is still running after the wait, OnInstallComplate runs
                    // instead of CheckUpdate.
                    if (false == isShutdown)
                    {
                        Singleton<UpdateManager>.Instance.OnInstallComplate();
                        return; //실행종료 시간 초과
                    }
                }
                Singleton<UpdateManager>.Instance.CheckUpdate();
                return;
            }

            // An unknown first argument matches no case and ends the process, as a second copy does.
            switch (Singleton<UpdateManager>.Instance.CmdArg[0])
            {
                case CMD.INSTALL_PATCH_COMMAND:
                    {
                        // InstallAllPatch runs only if InitPatch returns true, and both run inside
                        // the action handed to the loading window, captioned with the
                        // UPDATE/INSTALL string.
                        CustomLoadingWindow.Show(() =>
                        {
                            if (Singleton<UpdateManager>.Instance.InitPatch())
                            {
                                Singleton<UpdateManager>.Instance.InstallAllPatch();
                            }
                        }, Singleton<ResourceManager>.Instance.GetString("UPDATE/INSTALL"));
                    }
                    break;
                case CMD.MAIN_UPDATE_COMMAND:
                    {
                        Singleton<UpdateManager>.Instance.CheckUpdate();
                    }
                    break;
                case CMD.RUNNING_UPDATE_COMMAND:
                    {
                        Singleton<UpdateManager>.Instance.LittleUpdate();
                    }
                    break;
                default:
                    Shutdown(-1);
                    break;
            }
        }
    }
}
