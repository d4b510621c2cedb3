/*
 * Downloads the chain of patches newer than the local version into the update folder, then
 * installs them or ends the update. Init runs the work on a ThreadManager thread. CheckVersion
 * takes the version list from UpdateManager and picks the start index, and m_arg then selects the
 * mode. Each finished download goes through OnceDownloadComplete, which verifies the file and
 * calls DownloadNext again, so patches arrive one at a time in list order until DownloadCompleted
 * runs. Any failure goes to UpdateManager.OnError and stops the chain.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using WPFLauncher.Common;
using WPFLauncher.Code;
using WPFLauncher.LauncherUpdateManager;
using WPFLauncher.Util;
using WPFLauncher.Network;

#endregion

namespace WPFLauncher.Manager
{
    class PatchDownloadManager : Singleton<PatchDownloadManager>
    {
        const int ONEFRAMEMS = 100;
        const string VERSIONURL = "https://updates.example/pl/x19_java_patchlist";
        const string PATCH = "patch_";
        /// <summary>
        /// Created only in UPDATE_INSTALL mode; it stays null otherwise, which skips the animation.
        /// </summary>
        public MainWindow updateView;//更新中的UI

        private string m_curVersion = "";
        private string m_newestVersion = "";        
        private string m_installerName = "";
        /// <summary>
        /// File paths are built by plain concatenation of this value and the file name.
        /// </summary>
        private string m_dataPosition = LocalDataHelper.UpdatePath;

        private string m_versionListUrl;
        private List<String> m_versionList; //版本列表

        public WPFLauncher.Network.FileDownload FileDown = new FileDownload();

        const int PRESERVE_RATE = 1;
        const int PRESERVE_SPACE = 0;

        const string UPDATE_COMPLETE = "UpdateComplete";


        /// <summary>
        /// Maps each version string in m_versionList to its size, URL and MD5.
        /// </summary>
        private Dictionary<String, VersionInfo> m_versionDict;//版本对应信息
        /// <summary>
        /// Index in m_versionList of the last version already present or downloaded. DownloadNext
        /// advances it before each download.
        /// </summary>
        private int m_patchIndex;  // 当前上次的软件版本
        /// <summary>
        /// Sum of sizes of every version after the start index, used as the denominator of
        /// progress.
        /// </summary>
        private long m_patchTotalSize;  // 更新整体尺寸
        /// <summary>
        /// Bytes of patches that are fully downloaded and verified, or found on disk with a
        /// matching hash.
        /// </summary>
        private long m_dowloadPatchSize;  // 更新已下载尺寸

        private bool m_isUseMD5 = true;

        /// <summary>
        /// Unix time at which Init ran, later passed to UpdateManager.Install.
        /// </summary>
        private int m_startUpdateTime = -1;

        private string m_arg = "";

        public double m_downloadValue = 0.0f;

        public bool m_updateComplete = false;
        public double DownloadValue
        {
            get
            {
                return m_downloadValue;
            }
            set
            {
                m_downloadValue = value;
            }
        }

        /// <summary>
        /// arg must be Handle.UPDATE_INSTALL or Handle.UPDATE_NOINSTALL to do any work. Any other
        /// value reaches the default branch of CheckVersion and shuts down after the version
        /// lookup.
        /// </summary>
        public void Init(string arg)
        {
            m_startUpdateTime = (int)TimeHelper.GetUNIXTimeStamp();
            m_updateComplete = false;
            m_arg = arg;
            if (m_arg == Handle.UPDATE_INSTALL)
            {
                updateView = new MainWindow(arg);                
            }

            Singleton<ThreadManager>.Instance.Create(() =>
            {
                try
                {
                    m_versionListUrl = Singleton<ConfigManager>.Instance.UpdateQA.UpdateVersionUrl;
                    // Replaces the process-wide certificate callback. A certificate is accepted
                    // only when there are no SSL policy errors.
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(
                        (sender, certificate, chain, sslPolicyErrors) =>
                        {
                            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                        });

                    if (!FileHandler.IsDir(m_dataPosition))
                    { 
                        FileHandler.CreateDir(m_dataPosition); 
                    }

                    CheckVersion();
                }
                catch (Exception e)
                {
                    Logger.Default.Error("更新中发生异常!:{0}", e.ToString());
                    // Any exception during setup or version checking is reported as a network
                    // failure.
                    Singleton<UpdateManager>.Instance.OnError(ErrorCode.NETWORK_FAILED, e.ToString());
                }
            });
        }       

        //安装补丁
        void InstallPatch()
        {
            Singleton<UpdateManager>.Instance.Install(m_startUpdateTime);
        }

        /// <summary>
        /// Returns one line per current stack frame with file, declaring type, method and line.
        /// File and line are filled in only when debug symbols are available.
        /// </summary>
        public string PrintInfo()
        {
            string log = null;
            StackTrace trace = new StackTrace(true);
            StackFrame[] frames = trace.GetFrames();

            for (int i = 0; i < frames.Length; i++)
            {
                log += "\r\n" + " FileName=" + frames[i].GetFileName() + " fullname=" + frames[i].GetMethod().DeclaringType.FullName + " function=" + frames[i].GetMethod().Name + " FileLineNumber=" + frames[i].GetFileLineNumber();
            }


            return log;
        }

        private void CheckVersion()
        {
            GetVersions();

            //开启UI动图
            if (updateView != null)
            {
                // The animation is a UI call, so it is marshalled to the main thread, while this
                // method runs on a worker thread.
                Singleton<ThreadManager>.Instance.CallInMainThread(() =>
                {
                    updateView.StartAnimation();
                });
            }

            
            switch (m_arg)
            { 
                case Handle.UPDATE_INSTALL:
                    {
						PatchAndInstall();
                    } break;
                case Handle.UPDATE_NOINSTALL:
                    {
						PathLauncher();
                    } break;

                default:
                    {
                        Singleton<UpdateManager>.Instance.DoShutdown(0);
                    }break;
            }
        }

        private void GetVersions()
        {
            m_curVersion = Singleton<UpdateManager>.Instance.LocalVersion;
            m_versionDict = Singleton<UpdateManager>.Instance.VersionDict;
            m_versionList = Singleton<UpdateManager>.Instance.VersionList;
            m_newestVersion = Singleton<UpdateManager>.Instance.NewestVersion;//获取当前配置匹配需要更新的版本（以版本号排序）

            // IndexOf gives -1 when the local version is not in the list, which on its own would
            // make every patch download.
            m_patchIndex = m_versionList.IndexOf(m_curVersion);

            //假如cur version不在列表里面，比如被删掉， 或是新的， 应该从相对较旧的版本下载补丁

            //因为可能前两个版本的更新和app一起打包，这样需要多下载两个版本补丁包 
            string lowestMainVersion = Singleton<UpdateManager>.Instance.GetLowestMainVersion();
            // Moves the start forward to just before the lowest main version. Example: list [1.0,
            // 1.1, 1.2, 1.3], local 1.0 at index 0, lowest main 1.2 at index 2. forceIndex is 1,
            // so m_patchIndex becomes 1 and downloads start at 1.2.
            int forceIndex = m_versionList.IndexOf(lowestMainVersion)-1;
            m_patchIndex = forceIndex > m_patchIndex ? forceIndex : m_patchIndex;
        }

        //遍历更新
        void PatchAndInstall()
        {
            FileHandler.Delete(m_dataPosition);
            FileHandler.CreateDir(m_dataPosition);

            // Only versions after m_patchIndex are counted. For example, index 1 in a four-entry
            // list sums entries 2 and 3.
            for (int i = m_patchIndex + 1; i < m_versionList.Count; i++)
            {
                m_patchTotalSize += m_versionDict[m_versionList[i]].Size;
            }

            if (FileHandler.GetHardDiskFreeSpace(m_dataPosition) < m_patchTotalSize)
            {
                Singleton<UpdateManager>.Instance.OnError(ErrorCode.DISK_ERROR, string.Format("磁盘剩余长度：{0}", FileHandler.GetHardDiskFreeSpace(m_dataPosition)));
            }
            else
            {
                //下载文件并安装
                DownloadNext();
            }
        }

        //遍历下载
        void PathLauncher()
        {

            // Same steps as PatchAndInstall. The two paths differ only later, in
            // DownloadCompleted, which reads m_arg.
            FileHandler.Delete(m_dataPosition);
            FileHandler.CreateDir(m_dataPosition);

            for (int i = m_patchIndex + 1; i < m_versionList.Count; i++)
            {
                m_patchTotalSize += m_versionDict[m_versionList[i]].Size;
            }

            if (FileHandler.GetHardDiskFreeSpace(m_dataPosition) < m_patchTotalSize)
            {
                Singleton<UpdateManager>.Instance.OnError(ErrorCode.DISK_ERROR, string.Format("磁盘剩余长度：{0}", FileHandler.GetHardDiskFreeSpace(m_dataPosition)));
            }
            else
            {
                //下载文件并安装
                DownloadNext();
            }
        }


        //下载成功
        public void DownloadCompleted()
        {
            // Install mode runs the installer with the start time. Non-install mode ends the
            // update with code 0. Any other m_arg does nothing.
            switch (m_arg)
            {
                case Handle.UPDATE_INSTALL:
                    InstallPatch();
                    m_downloadValue = 1;
                    break;
                case Handle.UPDATE_NOINSTALL:
                    
                    Singleton<UpdateManager>.Instance.UpdateOver(0);

                    break;
            }
        }

        //下载下个补丁
        void DownloadNext()
        {
            // Advancing first keeps m_patchIndex on the patch being downloaded, which
            // OnceDownloadComplete relies on for its size and MD5 lookup.
            m_patchIndex++;
            // Also reached at once when no version follows the start index, so completion runs
            // without any download.
            if (m_patchIndex >= m_versionList.Count)
            {
                //已经没有需要更新的补丁版本, 交给InstallPatch安装
                m_updateComplete = true;
                m_downloadValue = 1f;
                DownloadCompleted();
            }
            else
            {
                string url = m_versionDict[m_versionList[m_patchIndex]].Url;
                string[] urlParts = url.Split('/');
                // The file name is the last URL segment; a URL ending in /p/1.3.zip gives 1.3.zip.
                m_installerName = urlParts[urlParts.Length - 1];
                string path = m_dataPosition + m_installerName;

                //检查文件是否已经下载，如有就跳过下载
                if (FileHandler.IsFile(path))
                {
                    // 校验文件正确性
                    string currentMd5 = m_versionDict[m_versionList[m_patchIndex]].Md5;
                    // A matching hash counts the listed size as downloaded and moves to the next
                    // patch without a request. A mismatch falls through and downloads the file
                    // again.
                    if (HashHelper.ComputeFile(path) == currentMd5)
                    {
                        Logger.Default.Debug("文件已下载：{0}", m_installerName);
                        m_dowloadPatchSize += m_versionDict[m_versionList[m_patchIndex]].Size;
                        DownloadNext();
                        return;
                    }
                }

                Logger.Default.Debug("下载文件：{0}", m_installerName);

                //带宽限制在多少KB 传入字节
                FileDown = new FileDownload();
                // The listed size is cast to int here, so it must fit in an int.
                FileDown.Init(url, path, (int)m_versionDict[m_versionList[m_patchIndex]].Size, 32768);
                FileDown.Progress = new WPFLauncher.Common.Progress<int>((x) =>
                {
                    // Overall fraction. Example: with 300 bytes in total, 100 already done and 50
                    // written of the current file, progress is 150/300 = 0.5.
                    m_downloadValue = (float)(FileDown.ByteWritten + m_dowloadPatchSize) / m_patchTotalSize;
                });

                FileDown.Completed = OnceDownloadComplete;
                FileDown.Start();
            }
        }

        private void OnceDownloadComplete(int errorCode, Exception exception)
        {
            if (Singleton<UpdateManager>.Instance.isClose) { return; }
            // An error code equal to ONEFRAMEMS ends the callback without reporting an error or
            // moving on.
            if (errorCode == ONEFRAMEMS) { return; }
            if (errorCode != 0)
            {
                Singleton<UpdateManager>.Instance.OnError(ErrorCode.NETWORK_FAILED, string.Format("下载文件失败:{0}", errorCode));
            }
            else if (FileDown.ContentLength != FileDown.ByteWritten)
            {
                // A zero error code still fails when the bytes written differ from ContentLength.
                Singleton<UpdateManager>.Instance.OnError(ErrorCode.FAILED, string.Format("下载文件长度不对:{0}, {1}", FileDown.ContentLength, FileDown.ByteWritten));
            }
            else
            {
                if (m_isUseMD5)
                {
                    string md5 = m_versionDict[m_versionList[m_patchIndex]].Md5;
                    // Checks against the listed MD5. m_isUseMD5 is only ever true here, so this
                    // check always runs.
                    if (HashHelper.ComputeFile(m_dataPosition + m_installerName) != md5)
                    {
                        Singleton<UpdateManager>.Instance.OnError(ErrorCode.FAILED, string.Format("MD5值不正确"));
                        return;
                    }
                }

                // Only a verified file adds its size to the finished total before the next patch
                // starts.
                m_dowloadPatchSize += m_versionDict[m_versionList[m_patchIndex]].Size;
                //下载下一个补丁
                DownloadNext();
            }
        }
    }
    public class CMD
    {
        public const string MAIN_UPDATE_COMMAND = "main_update";
        public const string RUNNING_UPDATE_COMMAND = "running_update";
        public const string INSTALL_PATCH_COMMAND = "install_patch";
    }
    /// <summary>
    /// Mode strings passed to Init. They choose between download-and-install and download only.
    /// </summary>
    public class Handle {
        public const string UPDATE_INSTALL = "update_install";//强制更新
        public const string UPDATE_NOINSTALL = "update";//非强制更新
    }
}
