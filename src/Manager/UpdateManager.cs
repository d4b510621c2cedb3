/*
 * Drives the launcher update. GetVersion reads the local executable's version and loads the server
 * version list into a sorted list and a dictionary. CheckVersion and CheckPatch use them to choose
 * between doing nothing, downloading archives through PatchDownloadManager, and installing.
 * Install stages a copy of the updater in a temp folder and starts it elevated with that version
 * data; there, InitPatch and InstallAllPatch apply the main package or each patch to the launcher
 * folder. GetVersion must run before the checks and Init before OnError, and every ending passes
 * through DoShutdown, which exits the process.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using WPFLauncher.Util;
using WPFLauncher.View;
using WPFLauncher.View.UI;

namespace WPFLauncher.Manager
{
    /// <summary>
    /// UpdateManager.Instance resolves to the inherited Singleton&lt;UpdateManager&gt;.Instance, so
    /// both spellings used below reach the same object.
    /// </summary>
    internal class UpdateManager : Singleton<UpdateManager>
    {
        private string m_localVersion = "0.0.0.0";
        private string m_newestVersion = "0.0.0.0";
        /// <summary>
        /// Maps a version string to its VersionInfo (Url and Md5). GetVersion fills it, and Install
        /// serializes it into the .version file for the updater.
        /// </summary>
        private Dictionary<string, VersionInfo> m_versionDict = new Dictionary<string, VersionInfo>();
        private string m_updaterPath = "";
        private readonly string m_updaterExecFileName = "Updater.exe";
        private readonly string m_versionFileName = ".version";
        private string m_updaterFileName = "";
        /// <summary>
        /// m_LauncherName is both the process name watched by IsRunLauncher and KillLauncher and
        /// the executable whose file version becomes the local version. m_StartLauncherName is the
        /// executable started by OnInstallComplate.
        /// </summary>
        private string m_StartLauncherName = "MC";
        private string m_LauncherName = "WPFLauncher";
        /// <summary>
        /// Null until GetVersion parses a list, then sorted ascending, so CheckPatch and
        /// GetLowestMainVersion must only run after a successful GetVersion.
        /// </summary>
        private List<string> m_versionList = null;
        /// <summary>
        /// Folder for downloaded patch archives, set in Init; file names are appended to it without
        /// any separator.
        /// </summary>
        private string m_dataPosition = "";
        //try to find local_laucher position
        private string m_laucherPosition = "";
        //是否使用本地MD5值
        private bool m_isUseMD5 = true;
        /// <summary>
        /// Start time of a resource update, taken from TimeHelper.GetUNIXTimeStamp; SALog subtracts
        /// it from the end time.
        /// </summary>
        int m_startUpdateTime;
        //编辑器退出标志
        public bool isClose = false;
        /// <summary>
        /// Filled by Init. Dictionary.Add throws on a duplicate key, so a second Init call in the
        /// same process fails at the first Add.
        /// </summary>
        public Dictionary<int, string> errorMsg = new Dictionary<int, string>();

        /// <summary>
        /// Set in CheckUpdate only when the local and newest versions differ.
        /// </summary>
        public string UpdateNotice { get; set; }
        public string LocalVersion
        {
            get { return m_localVersion; }
            set { m_localVersion = value; }
        }

        public string NewestVersion
        {
            get { return m_newestVersion; }
            set { m_newestVersion = value; }
        }

        public List<string> VersionList
        {
            get { return m_versionList; }
            set { m_versionList = value; }
        }

        public Dictionary<string, VersionInfo> VersionDict
        {
            get { return m_versionDict; }
            set { m_versionDict = value; }
        }


        /// <summary>
        /// Cached on first read, so a later FileHandler.SetWorkDir call does not change the updater
        /// path.
        /// </summary>
        public string UpdaterPath
        {
            get
            {
                if (string.IsNullOrEmpty(m_updaterPath))
                {
                    m_updaterPath = FileHandler.GetWorkDir();
                }
                return m_updaterPath;
            }
        }

        /// <summary>
        /// Built from UpdaterPath on first read and cached.
        /// </summary>
        public string UpdaterFileName
        {
            get
            {
                if (string.IsNullOrEmpty(m_updaterFileName))
                    m_updaterFileName = UpdaterPath + "\\\\" + m_updaterExecFileName;
                return m_updaterFileName;
            }
        }

        /// <summary>
        /// Several methods index this array directly, so it must hold at least an empty array
        /// before CheckUpdate, OnError, InitPatch or InstallAllPatch runs.
        /// </summary>
        public string[] CmdArg { get; set; }

        public void Init()
        {
            errorMsg.Add(ErrorCode.FAILED, Singleton<ResourceManager>.Instance.GetString("UPDATE/FAILED"));
            errorMsg.Add(ErrorCode.NETWORK_FAILED, Singleton<ResourceManager>.Instance.GetString("UPDATE/NETWORK_FAILED"));
            errorMsg.Add(ErrorCode.INSTALL_FAILED, Singleton<ResourceManager>.Instance.GetString("UPDATE/INSTALL_FAILED"));
            errorMsg.Add(ErrorCode.DISK_ERROR, Singleton<ResourceManager>.Instance.GetString("UPDATE/DISK_ERROR"));
            errorMsg.Add(ErrorCode.CHECK_UPDATE_FAILED, Singleton<ResourceManager>.Instance.GetString("CHECK_UPDATE/FAILED"));

            Singleton<ConfigManager>.Instance.InitUpdateConfig();

            m_dataPosition = LocalDataHelper.UpdatePath;
        }

        /// <summary>
        /// Returns true when an error or an update path has taken over. The false returns come
        /// after DoShutdown or OnInstallComplate, which end the process unless a shutdown is
        /// already under way.
        /// </summary>
        public bool CheckUpdate()
        {
            VersionStatus updateStaus = VersionStatus.NONECHANGE;

            // Waiting Page & Get version information
            bool loadingRet = false;
            // Init, GetVersion and the notice fetch run inside the loading window. Any exception
            // there clears NewestVersion, so the empty check below reports CHECK_UPDATE_FAILED.
            PrintStopWatchTime(() =>
            {
                loadingRet = CustomLoadingWindow.Show(() =>
                {
                    {
                        try
                        {
                            PrintStopWatchTime(() => Init(), "Init Time:");
                            PrintStopWatchTime(() => GetVersion(), "GetVersion");
                            PrintStopWatchTime(() =>
                            {
                                // This is a plain string comparison, so a local version newer than
                                // the server's also triggers the fetch.
                                if (LocalVersion != NewestVersion)
                                {
                                    UpdateNotice = Protocol.GetTextByUrl(GetUpdateContentUrl());
                                }
                            }, "UpdateNotice");
                        }
                        catch (Exception e)
                        {
                            NewestVersion = "";
                            Logger.Default.Debug(string.Format("更新中发生异常!:{0}", e.ToString()));
                        }
                    }

                }, Singleton<ResourceManager>.Instance.GetString("UPDATE/CHECK_VERSION"));

            }, "loading_windows");

            // Loading Page canceled
            if (!loadingRet)
            {
                DoShutdown(0);
                return false;
            }

            // Failed to obtian version information
            if (string.IsNullOrEmpty(NewestVersion))
            {
                OnError(ErrorCode.CHECK_UPDATE_FAILED, "获取版本信息为空！");
                // OnError has already dispatched the message and the shutdown to the main thread.
                return true;
            }

            // Check whether the version should be updated
            PrintStopWatchTime(() => updateStaus = Singleton<UpdateManager>.Instance.CheckVersion(), "CheckVersion");

            switch (updateStaus)
            {
                // No update is required
                case VersionStatus.NONECHANGE:
                    OnInstallComplate();
                    return false;
                // Client update is required
                case VersionStatus.NEEDPATCH:
                    // Without MAIN_UPDATE_COMMAND the user is asked before installing; with it the
                    // install starts directly. The Length check comes first so that an empty array
                    // is never indexed.
                    if (CmdArg.Length == 0 || CmdArg[0] != CMD.MAIN_UPDATE_COMMAND)
                    {
                        MainUpdateView mainUpdateView = new MainUpdateView();
                        // ShowAppDialog returns a nullable bool, so a null result counts as
                        // declining.
                        if (mainUpdateView.ShowAppDialog() == true)
                        {
                            Singleton<UpdateManager>.Instance.Install();
                        }
                        else
                        {
                            UpdateManager.Instance.DoShutdown();
                        }
                        return true;
                    }
                    else
                    {
                        Singleton<UpdateManager>.Instance.Install();
                        return true;
                    }
                // Resource need to be updated
                case VersionStatus.CHANGE:
                    // CHANGE means a newer version exists but its archives are not all present and
                    // verified, so they are downloaded first.
                    Singleton<UpdateManager>.Instance.LittleUpdateInstall();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The resource-update path. After the user confirms, it records the start time,
        /// initializes URL config and logging, and hands control to PatchDownloadManager with
        /// UPDATE_INSTALL. If the user declines, the process exits with code 0.
        /// </summary>
        public void LittleUpdateInstall()
        {
            MainUpdateView mainUpdateView = new MainUpdateView();
            if (mainUpdateView.ShowAppDialog() == true)
            {
                m_startUpdateTime = (int)TimeHelper.GetUNIXTimeStamp();

                Singleton<ConfigManager>.Instance.InitUrlConfig();
                Singleton<LogManager>.Instance.Init();

                Singleton<PatchDownloadManager>.Instance.Init(Handle.UPDATE_INSTALL);

                // Status 0 logs the start of the update; SALog leaves the cost at 0 for this
                // status.
                SALog(0);
            }
            else
            {
                DoShutdown(0);
            }
        }

        /// <summary>
        /// A variant with no dialog. It runs Init and GetVersion itself, reports NETWORK_FAILED
        /// when no list was obtained, and downloads with UPDATE_NOINSTALL.
        /// </summary>
        public void LittleUpdate()
        {
            Init();
            GetVersion();

            if (string.IsNullOrEmpty(NewestVersion))
            {
                OnError(ErrorCode.NETWORK_FAILED, "获取版本信息为空！");
                return;
            }

            m_startUpdateTime = (int)TimeHelper.GetUNIXTimeStamp();

            Singleton<ConfigManager>.Instance.InitUrlConfig();
            Singleton<LogManager>.Instance.Init();

            SALog(0);
            Singleton<PatchDownloadManager>.Instance.Init(Handle.UPDATE_NOINSTALL);
        }

        /// <summary>
        /// Runs on the main thread. It stages the updater, writes m_versionDict as JSON so the
        /// updater works from the same list, and starts the copy. This process exits only if
        /// Process.Start succeeded; otherwise INSTALL_FAILED is reported.
        /// </summary>
        public void Install(int startUpdateTime = -1)
        {
            Singleton<ThreadManager>.Instance.CallInMainThread(
                delegate
                {
                    // Starting the temp copy instead of the installed Updater.exe leaves the
                    // originals in the work directory free for InstallPatch to overwrite.
                    if (CopyUpdaterToTemp() == false)
                    {
                        OnError(ErrorCode.INSTALL_FAILED, "文件复制出错");
                        return;
                    }
                    string versionFile = LocalDataHelper.UpdaterTempPath + m_versionFileName;
                    FileHandler.Write(versionFile, JsonConvert.SerializeObject(m_versionDict));
                    ProcessStartInfo upgradeProcess = new ProcessStartInfo(LocalDataHelper.UpdaterTempPath + m_updaterExecFileName);
                    upgradeProcess.UseShellExecute = true;
                    // With UseShellExecute, "runas" asks Windows for elevation. If the prompt is
                    // refused, Process.Start throws and the catch below reports INSTALL_FAILED.
                    upgradeProcess.Verb = "runas";
                    // Produces INSTALL_PATCH_COMMAND "<temp>.version" "<workdir>". The updater
                    // reads these as CmdArg[1] in InstallAllPatch and CmdArg[2] in InitPatch.
                    string args = string.Format("{0} \"{1}\" \"{2}\"", CMD.INSTALL_PATCH_COMMAND, versionFile, FileHandler.GetWorkDir());
                    upgradeProcess.Arguments = args;
                    try
                    {
                        Process.Start(upgradeProcess);
                    }
                    catch (Exception e)
                    {
                        Logger.Default.Error(e.ToString());
                        OnError(ErrorCode.INSTALL_FAILED, "启动安装失败");
                        return;
                    }
                    UpdateManager.Instance.DoShutdown(0);
                }
            );
        }

        /// <summary>
        /// Deletes and recreates the temp folder so no stale files remain, then copies each listed
        /// entry from UpdaterPath. The first failed copy returns false. A name that exists as
        /// neither directory nor file matches neither branch and is passed over.
        /// </summary>
        public bool CopyUpdaterToTemp()
        {
            string targetPath = LocalDataHelper.UpdaterTempPath;
            if (FileHandler.IsDir(targetPath))
            {
                FileHandler.Delete(targetPath);
            }
            FileHandler.CreateDir(targetPath);
            List<string> fileList = new List<string>();
            fileList.Add("ext/7z");
            fileList.Add("Updater.exe");
            fileList.Add("Newtonsoft.Json.dll");
            fileList.Add("NCompute.dll");
            fileList.Add("NLog.config");
            fileList.Add("NLog.dll");
            fileList.Add("System.Runtime.dll");
            fileList.Add("dbghelp.dll");
            fileList.Add("myappdump.dll");

            foreach (string file in fileList)
            {
                string currentSourceFileName = UpdaterPath + "\\" + file;
                string currentDestFileName = targetPath + file;
                Logger.Default.Debug("Start copying " + currentSourceFileName);
                if (FileHandler.IsDir(currentSourceFileName) && !FileHandler.CopyDir(currentSourceFileName, currentDestFileName))
                {
                    Logger.Default.Error("复制文件错误：{0} {1}", currentSourceFileName, currentDestFileName);
                    return false;
                }
                else if (FileHandler.IsFile(currentSourceFileName) && !FileHandler.CopyFile(currentSourceFileName, currentDestFileName))
                {
                    Logger.Default.Error("复制文件错误：{0} {1}", currentSourceFileName, currentDestFileName);
                    return false;
                }
                Logger.Default.Debug("Copy " + currentSourceFileName + " to destination " + currentDestFileName + " success");
            }
            return true;
        }
        /// <summary>
        /// NONECHANGE is returned when the newest version is malformed or not newer. NEEDPATCH is
        /// returned when every required archive is already downloaded and verified, and CHANGE
        /// otherwise. Any exception is reported through OnError and treated as NONECHANGE.
        /// </summary>
        public VersionStatus CheckVersion()
        {
            try
            {
                Logger.Default.Debug("开始检测更新");
                ComVersion comver = new ComVersion();

                if (!CheckVersionFormat(LocalVersion))
                {
                    LocalVersion = "0.0.0.0";
                }

                if (!CheckVersionFormat(NewestVersion))
                {
                    return VersionStatus.NONECHANGE;
                }

                //适配不同的资源
                if (comver.Compare(LocalVersion, NewestVersion) >= 0)
                {
                    return VersionStatus.NONECHANGE;
                }
                // CheckPatch returns true only when every archive after the local version is on
                // disk and, if MD5 checking is on, matches its hash.
                if (CheckPatch())
                {
                    return VersionStatus.NEEDPATCH;
                }

                return VersionStatus.CHANGE;
            }
            catch (Exception e)
            {
                OnError(ErrorCode.FAILED, e.ToString());
                return VersionStatus.NONECHANGE;
            }
        }

        /// <summary>
        /// Runs in the elevated updater. It takes the launcher folder from CmdArg[2], makes it the
        /// work directory, and fails with INSTALL_FAILED when the patch data folder set by Init is
        /// missing.
        /// </summary>
        public bool InitPatch()
        {
            Init();

            // DoShutdown exits on its first call, so CmdArg[2] below is reached only when at least
            // three arguments exist.
            if (CmdArg.Length < 3)
                DoShutdown(0);
            // The trailing backslash lets GetVersion and InstallPatch append file names directly.
            m_laucherPosition = CmdArg[2] + "\\";

            //Set WorkDir to laucherPosition
            FileHandler.SetWorkDir(m_laucherPosition);

            if (FileHandler.IsDir(m_dataPosition) == false)
            {
                OnError(ErrorCode.INSTALL_FAILED,
                            string.Format("update_path:{0} not exists!", m_dataPosition)) ;
                return false;
            }

            return true;
        }

        public static bool CheckVersionFormat(string version)
        {
            Regex re = new Regex("^[0-9]+$");
            string[] itemStr = version.Split('.');
            if (itemStr.Length < 2)
            {
                return false;
            }
            foreach (string item in itemStr)
            {
                if (!re.IsMatch(item))
                    return false;
            }
            return true;
        }

        public bool CheckPatch()
        {
            if (m_versionList.Count == 0)
            {
                return false;
            }
            string lowestMainVersion = GetLowestMainVersion();
            // This is the index just before the main package; it becomes -1 when the main package
            // is the first entry.
            int lowestMainVersionIndex = m_versionList.IndexOf(lowestMainVersion) - 1;

            //获取本地最后的版本号
            int currentVersionIndex = m_versionList.IndexOf(LocalVersion);

            //获取最新的版本号位置
            int lastVersionIndex = m_versionList.Count - 1;
            // Already newest: nothing to install. A local version missing from the list gives
            // IndexOf -1, which starts the range at the beginning or at the main package.
            if (currentVersionIndex == lastVersionIndex)
            {
                return false;
            }

            if (lowestMainVersionIndex > currentVersionIndex)
            {
                currentVersionIndex = lowestMainVersionIndex;
            }

            for (int i = currentVersionIndex + 1; i <= lastVersionIndex; i++)

            {
                // The archive's file name is the last "/" part of its URL, and it is looked up
                // under m_dataPosition.
                string[] urlValue = m_versionDict[m_versionList[i]].Url.Split('/');
                string filename = urlValue[urlValue.Length - 1];

                if (!FileHandler.IsFile(m_dataPosition + filename))
                {
                    Logger.Default.Debug("文件不完整,已下载的包 与 需要下载的包 不一致!");
                    return false;
                }
            }

            // Hashing runs only after every file is known to exist. The hash string must equal
            // VersionInfo.Md5 exactly, including letter case.
            if (m_isUseMD5)
            {
                for (int i = currentVersionIndex + 1; i <= lastVersionIndex; i++)
                {
                    string[] urlValue = m_versionDict[m_versionList[i]].Url.Split('/');
                    string filename = urlValue[urlValue.Length - 1];
                    string dest = m_dataPosition + filename;
                    string md5 = m_versionDict[m_versionList[i]].Md5;

                    if (HashHelper.ComputeFile(dest) != md5)
                    {
                        Logger.Default.Debug(string.Format("文件:{0}MD5值不正确", dest));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The updater-side install. It reads versions from the file Install wrote (GetVersion
        /// deletes it after reading), re-verifies the archives, and waits for the launcher to exit.
        /// It then runs either the main package installer or each incremental patch in order.
        /// </summary>
        public void InstallAllPatch()
        {
            string versionFileName = CmdArg[1];
            GetVersion(versionFileName);

            if (string.IsNullOrEmpty(NewestVersion))
            {
                OnError(ErrorCode.INSTALL_FAILED, "获取版本信息为空！");
                return;
            }

            if (CheckPatch() == false)
            {
                OnError(ErrorCode.INSTALL_FAILED, "文件不完整,已下载的包与需要下载的包 不一致!");
                return;
            }

            // Blocks until no process named m_LauncherName remains, with no timeout.
            WaitLauncherShutdown();
            PrintStopWatchTime(() =>
            {
                string lowestMainVersion = GetLowestMainVersion();
                int lowestMainVersionIndex = m_versionList.IndexOf(lowestMainVersion) - 1;

                //获取本地最后的版本号
                int currentVersionIndex = m_versionList.IndexOf(LocalVersion);

                //获取最新的版本号位置
                int lastVersionIndex = m_versionList.Count - 1;

                if (lowestMainVersionIndex >= currentVersionIndex)
                {
                    InstallMainPatch();
                    return;
                }

                // From here the variable is reused as the position of the local version, so
                // patches start just after it.
                lowestMainVersionIndex = currentVersionIndex;
                try
                {
                    for (int i = lowestMainVersionIndex + 1; i <= lastVersionIndex; i++)

                    {
                        // A failing patch has already reported through OnError, so the remaining
                        // patches are not attempted.
                        if (!InstallPatch(i))
                        {
                            return;
                        }
                        Thread.Sleep(2000);
                    }

                    // Set only after every patch has succeeded.
                    Singleton<ConfigManager>.Instance.Update.NeedDisplayUpdate = true;
                    OnInstallComplate();
                }
                catch (Exception e)
                {
                    Logger.Default.Error("[更新异常:]" + e);
                    OnError(ErrorCode.INSTALL_FAILED, e.ToString());
                }
            }, "time_checkversion");
        }

        public string GetLowestMainVersion()
        {
            string mainVersion = m_newestVersion.Split('.')[0];
            string minorVersion = m_newestVersion.Split('.')[1];
            for (int index = m_versionList.Count - 2; index >= 0; index--)
            {
                string currentMainVersion = m_versionList[index].Split('.')[0];
                if (m_versionList[index].Split('.')[1] != minorVersion || currentMainVersion != mainVersion)
                    return m_versionList[index + 1];
            }

            // Every earlier entry shares the first two parts, so the oldest entry is the lowest.
            return m_versionList[0];
        }

        /// <summary>
        /// Unzips the main package into the data folder, runs the extracted installer silently,
        /// then exits this process.
        /// </summary>
        private void InstallMainPatch()
        {
            string newestMainVersion = GetLowestMainVersion();
            string[] urlValue = m_versionDict[newestMainVersion].Url.Split('/');
            string fileName = urlValue[urlValue.Length - 1];

            //step1 unzip patch
            int unzipRet = Shell.Unzip(m_dataPosition + fileName, m_dataPosition);
            if (unzipRet != 0)
            {
                OnError(ErrorCode.INSTALL_FAILED, string.Format("解压文件{0}失败，错误码,{1}", m_dataPosition + fileName,unzipRet));
                return;
            }

            // Drops the last three characters of the archive name, so "name.exe.7z" yields
            // "name.exe".
            string exeFile = m_dataPosition + fileName.Substring(0, fileName.Length - 3);

            Singleton<ConfigManager>.Instance.Update.NeedDisplayUpdate = true;

            ProcessStartInfo p = new ProcessStartInfo(exeFile);
            p.Arguments = "/silent /verysilent /norestart /nocancel main_update";
            p.CreateNoWindow = true;
            try
            {
                Process.Start(p);
                // Reached only when Process.Start did not throw.
                UpdateManager.Instance.DoShutdown(0);
            }
            catch (Exception e)
            {
                OnError(ErrorCode.INSTALL_FAILED, string.Format("启动文件{0}失败，异常为：{1}", m_dataPosition + fileName, e.ToString()));
                return;
            }
        }

        /// <summary>
        /// Applies the patch at sorted index i. It unzips the archive into a fresh patch_&lt;i&gt;
        /// folder (i = 3 gives "&lt;data&gt;patch_3") and copies each top-level entry over the
        /// launcher folder with overwrite. On an unzip or copy failure it reports INSTALL_FAILED
        /// and returns false.
        /// </summary>
        private bool InstallPatch(int i)
        {
            string sPatchDir = "";
            int iRet = 0;
            string patchUnzip = "patch_";
            string zipFileName = string.Empty;
            string[] urlValue = m_versionDict[m_versionList[i]].Url.Split('/');
            zipFileName = urlValue[urlValue.Length - 1];

            //step1: remove patch folder
            sPatchDir = m_dataPosition + patchUnzip + i;
            // Deleting first keeps files from an earlier attempt out of the copy.
            if (FileHandler.IsDir(sPatchDir))
            {
                FileHandler.Delete(sPatchDir);
            }
            FileHandler.CreateDir(sPatchDir);

            //step2: unzip patch file

            Logger.Default.Debug("解压Patch文件：{0} {1}", m_dataPosition + zipFileName, sPatchDir);

            iRet = Shell.Unzip(m_dataPosition + zipFileName, sPatchDir);
            if (iRet != 0)
            {
                OnError(ErrorCode.INSTALL_FAILED, string.Format("解压Patch失败，错误码：{0}", iRet));
                return false;
            }

            //zip file extract success
            Logger.Default.Debug("解压结果 :" + iRet);

            //step3: copy files to destination
            string[] files = Directory.GetFileSystemEntries(sPatchDir);
            foreach (String file in files)
            {
                Logger.Default.Debug("准备复制文件:" + file);
                // The launcher and every other Updater process are killed before each entry so
                // they release files that are about to be overwritten.
                KillLauncher();
                KillUpdater();
                Logger.Default.Debug("开始复制文件:" + file);
                if (FileHandler.IsDir(file) && !FileHandler.CopyDir(file, m_laucherPosition + FileHandler.GetFileName(file), true))
                {
                    OnError(ErrorCode.INSTALL_FAILED,
                        string.Format("文件复制出错！{0} {1}", file, m_laucherPosition + FileHandler.GetFileName(file)));
                    return false;
                }
                else if (FileHandler.IsFile(file) && !FileHandler.CopyFile(file, m_laucherPosition + FileHandler.GetFileName(file), true))
                {
                    OnError(ErrorCode.INSTALL_FAILED,
                        string.Format("文件复制出错！{0} {1}", file, m_laucherPosition + FileHandler.GetFileName(file)));
                    return false;
                }
            }

            Logger.Default.Debug("安装Patch文件完成：{0} {1}", m_dataPosition + zipFileName, sPatchDir);
            return true;
        }

        /// <summary>
        /// Runs func synchronously and logs its elapsed milliseconds under the label; an exception
        /// from func propagates and nothing is logged.
        /// </summary>
        private void PrintStopWatchTime(Action func, string str = "time_checkversion")
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            func();
            watch.Stop();
            Logger.Default.Debug("{0}:{1}", str, watch.ElapsedMilliseconds);
        }

        /// <summary>
        /// DoShutdown next to call methods
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="msg"></param>
        public void OnError(int errorCode, string msg = "")
        {
            // On the main thread, pauses the update view, cancels any running download, shows the
            // localized message, and exits with errorCode. Looking up errorMsg throws
            // KeyNotFoundException if Init has not added that code.
            Logger.Default.Error("错误码： {0} {1}", errorCode, msg);
            Singleton<ThreadManager>.Instance.CallInMainThread(
                  delegate ()
                  {
                      if (Singleton<PatchDownloadManager>.Instance.updateView != null)
                      { Singleton<PatchDownloadManager>.Instance.updateView.PauseAnimation(); }
                      if (Singleton<PatchDownloadManager>.Instance.FileDown != null)
                      { Singleton<PatchDownloadManager>.Instance.FileDown.Cancel(); }

                      // Under RUNNING_UPDATE_COMMAND no message box is shown and the process exits
                      // directly.
                      if (CmdArg.Length == 0 || CmdArg[0] != CMD.RUNNING_UPDATE_COMMAND)
                      {
                          CustomMessageBox.ShowOK(Singleton<PatchDownloadManager>.Instance.updateView,
                             Singleton<UpdateManager>.Instance.errorMsg[errorCode],
                             "",
                              Singleton<ResourceManager>.Instance.GetString("UPDATE/OK")
                             );
                      }

                      // The error code becomes the exit code, so SALog records status -1.
                      DoShutdown(errorCode);
                  }
              );
        }

        /// <summary>
        /// shut down process
        /// </summary>
        public void DoShutdown(int exitCode = 0)
        {
            Logger.Default.Debug("ShutDown!!! exitCode={0}", exitCode);
            if (isClose)
            {
                return;
            }
            isClose = true;

            // Exit code 0 maps to status 1 and anything else to -1; either way SALog then computes
            // the elapsed time.
            int status = exitCode == 0 ? 1 : -1;
            SALog(status);

            //return to MCLauncher
            Environment.Exit(exitCode);
        }

        /// <summary>
        /// Fills the local version, the dictionary, the sorted list and the newest version. The
        /// source is versionFileName when it is readable, and otherwise an HTTP fetch of
        /// UpdateQA.UpdateVersionUrl. Every failure returns early with m_newestVersion empty, which
        /// callers read as retrieval failed.
        /// </summary>
        private void GetVersion(string versionFileName = null)
        {
            //clear first
            m_newestVersion = "";

            //get local version
            m_localVersion = FileVersionHelper.GetVersion(m_laucherPosition + m_LauncherName + ".exe");

            if (string.IsNullOrEmpty(m_localVersion) || CheckVersionFormat(m_localVersion) == false)
            {
                m_localVersion = "0.0.0.0";
            }

            //get servers versions
            string strVersions = "";
            string versionListUrl = Singleton<ConfigManager>.Instance.UpdateQA.UpdateVersionUrl;

            string versions = "";
            if (versionFileName != null && FileHandler.IsFile(versionFileName) && FileHandler.Read(versionFileName) != null)
            {
                versions = FileHandler.Read(versionFileName);
                Logger.Default.Debug("版本信息文件名：" + versionFileName);
                Logger.Default.Debug("版本信息文件内容：" + versions);
                // The version file is deleted after reading, so it serves only one run.
                FileHandler.Delete(versionFileName);
            }
            else
            {
                PrintStopWatchTime(() =>
                {
                    strVersions = Protocol.GetTextByUrl(versionListUrl);
                }, "time_check_http");

                if (string.IsNullOrEmpty(strVersions))
                {
                    Logger.Default.Debug("没有拿到版本信息");
                    return;
                }

                // Braces are added before parsing, so the server body must be the members of a
                // JSON object without the outer braces.
                versions = "{" + strVersions + "}";
            }

            //解析JSON
            try
            {
                m_versionDict = JsonConvert.DeserializeObject<Dictionary<string, VersionInfo>>(versions);
            }
            catch (Exception e)
            {
                Logger.Default.Debug(e.ToString());
                return;
            }

            Logger.Default.Debug("m_versionDictL:{0}", Utility.DictToStr(m_versionDict));
            m_versionList = new List<string>(m_versionDict.Keys);

            foreach (string each in m_versionList)
            {
                // One malformed key rejects the whole list, because m_newestVersion stays empty.
                if (CheckVersionFormat(each) == false)
                {
                    Logger.Default.Debug(string.Format("线上的版本格式错误:{0}", each));
                    return;
                }
            }
            //sort keys list
            ComVersion comVersion = new ComVersion();

            // ComVersion sorts ascending, so the newest entry is last; CheckPatch and
            // GetLowestMainVersion rely on this order.
            m_versionList.Sort(comVersion);
            //get the big one
            m_newestVersion = m_versionList[m_versionList.Count - 1];
        }

        public string GetUpdateContentUrl()
        {
            if (!CheckVersionFormat(NewestVersion))
            {
                return string.Empty;
            }
            string strMain = NewestVersion.Split('.')[0];
            string strMinor = NewestVersion.Split('.')[1];
            string strDev = NewestVersion.Split('.')[2];
            return "https://update.example/MCUpdate_" + strMain + "." + strMinor + "." + strDev + ".txt";
        }

        /// <summary>
        /// Falls back to the application base directory when InitPatch set no launcher folder,
        /// starts the launcher with UPDATE_COMPLETE as its argument, and exits with code 0. A
        /// failure in Process.Start is not caught here.
        /// </summary>
        public void OnInstallComplate()
        {
            if (string.IsNullOrEmpty(m_laucherPosition))
            {
                m_laucherPosition = AppDomain.CurrentDomain.BaseDirectory;
            }
            string launcherFile = m_laucherPosition + m_StartLauncherName + ".exe";
            Logger.Default.Debug("launcherFile:{0}", launcherFile);
            FileHandler.SetWorkDir(m_laucherPosition);

            //更新完成后重新启动启动器． WPFLauncher
            Process.Start(launcherFile, UPDATE_COMPLETE);
            DoShutdown(0);
        }

        /// <summary>
        /// Reloads the update config before exiting with the given code.
        /// </summary>
        public void UpdateOver(int code)
        {
            Singleton<ConfigManager>.Instance.InitUpdateConfig();
            DoShutdown(code);
        }

        /// <summary>
        /// Process.ProcessName has no ".exe" suffix, so it is compared with the bare name.
        /// </summary>
        public bool IsRunLauncher()
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process p in processes)
            {
                if (p.ProcessName == m_LauncherName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Skips the current process so that an updater does not count itself.
        /// </summary>
        public bool IsUpdating()
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process p in processes)
            {
                if (p.ProcessName == "Updater" && p.Id != Process.GetCurrentProcess().Id)
                    return true;
            }
            return false;
        }

        //调研Launcher是否关掉
        private void WaitLauncherShutdown()
        {
            // Polls every 100 ms.
            while (IsRunLauncher())
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// A failed Kill, for example on a process that has already exited, is logged and ignored
        /// so the copy proceeds.
        /// </summary>
        private void KillLauncher()
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process p in processes)
            {
                if (p.ProcessName == m_LauncherName)
                {
                    Logger.Default.Debug("ready to kill process_id:" + p.Id + p.ProcessName);
                    try
                    {
                        p.Kill();
                    }
                    catch (Exception e)
                    {
                        Logger.Default.Debug(e.ToString());
                    }
                    Logger.Default.Debug("kill process_id:" + p.Id + p.ProcessName);
                }
            }
        }

        private void KillUpdater()
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process p in processes)
            {
                // Excluding the current process id keeps the updater from killing itself.
                if (p?.ProcessName == "Updater" && p?.Id != Process.GetCurrentProcess().Id)
                {
                    Logger.Default.Debug("ready to kill process_id:" + p.Id + p.ProcessName);
                    try
                    {
                        p.Kill();
                    }
                    catch (Exception e)
                    {
                        Logger.Default.Debug(e.ToString());
                    }
                    Logger.Default.Debug("kill process_id:" + p.Id + p.ProcessName);
                }
            }
        }

        private const string UPDATE_COMPLETE = "UpdateComplete";

        /// <summary>
        /// SALog does nothing until this is true, and this class never sets it.
        /// </summary>
        public bool isLogInit = false;
        /// <summary>
        /// Status 0 logs the start with cost 0, 1 logs success and -1 logs failure. For example,
        /// start 1000, end 1090 and status 1 record a cost of 90.
        /// </summary>
        private void SALog(int status)
        {
            if (!isLogInit)
                return;

            // -1 marks a start time that should not be logged.
            if (m_startUpdateTime == -1)
                return;

            int endTime = (int)TimeHelper.GetUNIXTimeStamp();

            int costTime = 0;
            if (status != 0)
            {
                costTime = endTime - m_startUpdateTime;
            }

            Singleton<LogManager>.Instance.LogUpdate(m_localVersion, m_startUpdateTime.ToString(), status.ToString(),
            endTime.ToString(), costTime.ToString());
        }
    }
}
