/*
 * Runs the 7-Zip executable under the ext folder to unpack and pack archives, and starts the
 * update checker, each through Executer.RunAndWait. ZipResult carries one packing outcome: a
 * success flag, the target path and the archive size in kilobytes rounded up. The async pack
 * methods run Zip on a ThreadManager worker and call their callbacks on that same worker thread,
 * not on the main thread.
 */
using System;
using System.Diagnostics;
using WPFLauncher.Common;
using WPFLauncher.Manager;

namespace WPFLauncher.Util
{
    public class ZipResult
    {
        public bool Success { get; set; }
        public uint ZipFileSize { get; set; }
        public string TargetFilePath { get; set; }
    }

    public class Shell
    {
        public static string ExtPath
        {
            get
            {
                return m_extensionDir;
            }
        }
        /// <summary>
        /// Computed once from the working directory at the time Shell is first used, so later
        /// SetWorkDir calls do not move it. For example, a working directory of "C:\app" gives a
        /// tool path of "C:\app\ext\7z\7z.exe".
        /// </summary>
        private static readonly string m_extensionDir = FileHandler.GetWorkDir() + @"\ext\";

        private const string UNZIP_CMD = @"7z\7z.exe";

        public static void Init()
        {
        }
            
        public static int Unzip(string zipFile, string tarDir = "", string otherArgs = "", bool needDelete = true)
        {
            string cmd = "";
            // An empty tarDir extracts next to the archive into a folder named after it, so
            // "D:\dl\pack.zip" extracts into "D:\dl\pack".
            if (string.IsNullOrEmpty(tarDir))
            {
                //若忽略targetName则解压到当前目录下
                tarDir = System.IO.Path.GetDirectoryName(zipFile) + "\\" +
                    System.IO.Path.GetFileNameWithoutExtension(zipFile);
            }
            FileHandler.CreateDir(tarDir);
            // x extracts with full paths, -y answers every prompt with yes, -aoa overwrites
            // existing files and -o sets the output folder. otherArgs is appended straight after
            // the closing quote, so it must begin with a space.
            cmd += " x \"" + zipFile;
            cmd += "\" -y -aoa -o\"" + tarDir;
            cmd += "\"" + otherArgs;

            string unzipCmd = m_extensionDir + UNZIP_CMD;
            Logger.Default.Debug("unzip:" + unzipCmd);
            int res = 0;
            try
            {
                res = Executer.RunAndWait(unzipCmd, cmd, ProcessType.SevenZip);
            }
            catch (SystemException e)
            {
                // -1 marks a launch failure, as distinct from whatever exit code RunAndWait
                // returns.
                res = -1;
                CustomMessageBox.Show("Unzip Error " + e.Message, "");
            }
            finally
            {
            }

            // 成功后删除ZIP文件
            if (needDelete)
            {
                // The archive is deleted whenever needDelete is true, whatever res holds.
                FileHandler.Delete(zipFile);
            }

            return res;
        }

        public static void ZipAsync(string sourceName, string targetName, Action<ZipResult> callBack = null)
        {
            Singleton<ThreadManager>.Instance.Create(() =>
            {
                ZipResult result = Zip(sourceName, targetName);
                if (callBack != null)
                {
                    callBack(result);
                }
            });
        }

        /// <summary>
        /// When both callbacks are given, the parameterless one runs first and then the one taking
        /// the result.
        /// </summary>
        public static void ZipAsync(string sourceName, string targetName, Action callBackNoParam = null, Action<ZipResult> callBackParam1 = null)
        {
            Singleton<ThreadManager>.Instance.Create(() =>
            {
                ZipResult result = Zip(sourceName, targetName);
                if (callBackNoParam != null)
                {
                    callBackNoParam();
                }
                if (callBackParam1 != null)
                {
                    callBackParam1(result);
                }
            });
        }

        public static ZipResult Zip(string sourceName, string targetName)
        {
            // A missing or empty source returns a failed result without starting 7-Zip.
            bool sourceExists = FileHandler.IsFile(sourceName) || FileHandler.IsDir(sourceName);
            if (string.IsNullOrEmpty(sourceName) || !sourceExists)
            {
                return new ZipResult(){Success = false,TargetFilePath = null,ZipFileSize = 0};
            }

            string cmd = "";
            // Deleting an existing target first makes the add command build a fresh archive
            // instead of adding into the old one.
            if (FileHandler.IsFile(targetName))
            {
                FileHandler.Delete(targetName);
            }
            // a adds to an archive, -tzip selects the zip format and -mx=9 selects maximum
            // compression.
            cmd += "a -tzip \"" + targetName + "\" \"" + sourceName + "\" -mx=9";

            string unzipCmd = m_extensionDir + UNZIP_CMD;
            uint zipfilesize = 0;
            bool success = true;
            try
            {
                Executer.RunAndWait(unzipCmd, cmd, ProcessType.SevenZip);

                System.IO.FileInfo fileInfo = new System.IO.FileInfo(targetName);
                // The exit code is ignored, so success turns false only when launching or reading
                // the archive's size throws. For example, a 1500-byte archive gives 1500 / 1024 =
                // 1.46, which rounds up to 2.
                zipfilesize = (uint)Math.Ceiling(fileInfo.Length / 1024.0);
            }
            catch (SystemException e)
            {
                zipfilesize = 0;
                success = false;
                CustomMessageBox.Show("Zip Error " + e.Message, "");
            }
            finally
            {
            }

            return new ZipResult(){Success = success,TargetFilePath = targetName,ZipFileSize = zipfilesize};
        }

        public static void UpdateChecked()
        {
            // Runs UpdateManager.exe with no arguments and discards its exit code.
            Executer.RunAndWait(UPDATE_CHECKED, "", ProcessType.UpdateProcess);
        }

        private const string UPDATE_CHECKED = "UpdateManager.exe";
    }
}
