/*
 * Static helpers over System.IO that mostly check whether a path exists first, and report failure
 * through a null, false or -1 result instead of throwing, logging errors through Logger.Default.
 * Copy and move helpers use GetFileDir to find the destination folder and create it before the
 * call. The three async methods run their work on a ThreadManager worker thread. They then marshal
 * the callback to the main thread with CallInMainThread, passing null on success or the caught
 * exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using FileSystem = Microsoft.VisualBasic.FileIO.FileSystem;

namespace WPFLauncher.Util
{
    public static class FileHandler
    {
        /// <summary>
        /// A null list leaves any existing file untouched, while an empty list truncates the file
        /// to zero bytes. Write errors are not caught and reach the caller.
        /// </summary>
        public static void WriteAllLine(string file, List<string> lines)
        {
            if (lines == null)
            {
                return;
            }

            File.WriteAllLines(file, lines);
        }

        /// <summary>
        /// A null string skips the write, while an empty string creates or empties the file.
        /// Exceptions from File.WriteAllText reach the caller.
        /// </summary>
        public static void Write(string file, string contents)
        {
            if (contents == null)
            {
                return;
            }

            File.WriteAllText(file, contents);
        }

        /// <summary>
        /// A missing file and a failed read both return null, so callers cannot tell the two apart.
        /// Read errors are logged only at Debug level.
        /// </summary>
        public static string Read(string file)
        {
            if (!IsFile(file))
            {
                return null;
            }

            string contents = null;

            try
            {
                contents = File.ReadAllText(file);
            }
            catch (Exception e)
            {
                Logger.Default.Debug(e.ToString());
                return null;
            }
            finally
            {

            }

            return contents;
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="dir"></param>
        public static bool CreateDir(string dir)
        {
            // Directory.CreateDirectory also creates missing parent folders and succeeds when the
            // folder already exists. False therefore means only that the call threw, and the
            // exception is discarded without logging.
            try
            {
                Directory.CreateDirectory(dir);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
            }

            return true;
        }

        /// <summary>
        /// Same result as CreateDir, except that an existing folder skips the call and a failure is
        /// logged as Error.
        /// </summary>
        public static bool CreateDirEx(string dir)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch (Exception e)
            {
                Logger.Default.Error(e.ToString());
                return false;
            }
            finally
            {
            }

            return true;
        }

        /// <summary>
        /// A file path deletes the file, and a folder path deletes the folder with all its
        /// contents. A path that is neither does nothing. Only IOException is caught, so other
        /// exceptions such as UnauthorizedAccessException propagate.
        /// </summary>
        public static void Delete(string file)
        {
            if (IsFile(file))
            {
                if (File.Exists(file))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (IOException e)
                    {
                        Logger.Default.Error(e.ToString());
                    }
                }
            }
            else
            {
                if (IsDir(file))
                {
                    try
                    {
                        Directory.Delete(file, true);
                    }
                    catch (IOException e)
                    {
                        // A failed folder deletion is shown to the user in a message box rather
                        // than being logged.
                        CustomMessageBox.Show(e.Message, "");
                    }
                }
            }
        }

        /// <summary>
        /// This changes the process-wide current directory, which changes how every later relative
        /// path resolves, including GetWorkDir.
        /// </summary>
        public static bool SetWorkDir(string dir)
        {
            if (Directory.Exists(dir))
            {
                Directory.SetCurrentDirectory(dir);
                return true;
            }
            return false;
        }

        public static string GetWorkDir()
        {
            return Directory.GetCurrentDirectory();
        }

        public static bool IsDir(string dir)
        {
            return Directory.Exists(dir);
        }

        /// <summary>
        /// A missing source returns silently. The destination folder is created when needed.
        /// File.Move still throws, uncaught, if the destination file exists.
        /// </summary>
        public static void MoveFile(string src_path, string dst_path)
        {
            if (!File.Exists(src_path))
            {
                return;
            }

            // For example, "C:\a\b.txt" gives "C:\a\", while a bare "b.txt" gives "", so no folder
            // is created.
            string filedir = GetFileDir(dst_path);

            if (filedir.Length > 0 && !IsDir(filedir))
            {
                bool success = CreateDir(filedir);

                if (!success)
                {
                    return;
                }
            }

            File.Move(src_path, dst_path);
        }

        /// <summary>
        /// Returns false for a missing source, for a folder that cannot be created, or for a Copy
        /// error, which is logged as Fatal. A Copy error includes an existing destination when
        /// overwrite is false.
        /// </summary>
        public static bool CopyFile(string src_path, string dst_path, bool overwrite = false)
        {
            if (!File.Exists(src_path))
            {
                return false;
            }

            string filedir = GetFileDir(dst_path);

            // A plain file name has no folder part, and goes to the current folder.
            if (filedir.Length > 0 && !IsDir(filedir))
            {
                bool success = CreateDir(filedir);

                if (!success)
                {
                    return false;
                }
            }

            try
            {
                File.Copy(src_path, dst_path, overwrite);
                return true;
            }
            catch (Exception e)
            {
                Logger.Default.Fatal(e.ToString());
                return false;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Microsoft.VisualBasic's CopyDirectory copies the contents recursively into dst_dir and
        /// merges them with what is already there. With overwrite false, a file that exists in both
        /// places makes it throw, which returns false.
        /// </summary>
        public static bool CopyDir(string src_dir, string dst_dir, bool overwrite = false)
        {
            if (!Directory.Exists(src_dir))
            {
                return false;
            }

            if (!IsDir(dst_dir))
            {
                bool success = CreateDir(dst_dir);

                if (!success)
                {
                    return false;
                }
            }

            try
            {
                FileSystem.CopyDirectory(src_dir, dst_dir, overwrite);
                return true;
            }
            catch (Exception e)
            {
                Logger.Default.Fatal(e.ToString());
                return false;
            }
            finally
            {
            }
        }

        public static string GetFileDir(string path)
        {
            // Splits on both separator kinds and cuts the last segment's length off the end,
            // keeping the trailing separator. For example, "C:\a/b\c.txt" has last segment "c.txt"
            // (5 chars) and gives "C:\a/b\". A path ending in a separator has an empty last
            // segment and comes back whole. A null path throws.
            string[] file = path.Split('\\', '/');
            return path.Substring(0, path.Length - file[file.Length - 1].Length);
        }

        public static bool IsFile(string filePath)
        {
            return File.Exists(filePath);
        }

        public static void GetFilesByExtension(ref List<string> files, string dirPath, string extension = "*")
        {
            // Appends to the list without clearing it, depth first: the folder's own files come
            // first, then each subfolder recursively. The extension must include the dot and match
            // exactly and case-sensitively, so ".txt" does not match "a.TXT". "*" takes every
            // file, including files with no extension.
            if (!IsDir(dirPath))
            {
                return;
            }

            foreach (string ff in Directory.GetFiles(dirPath))
            {
                if (extension == "*" || System.IO.Path.GetExtension(ff) == extension)
                {
                    files.Add(ff);
                }
            }

            if (Directory.GetDirectories(dirPath).Length > 0)  //还有文件夹的话，注意这里应用的是Directory
            {
                foreach (string fd in Directory.GetDirectories(dirPath))
                {
                    GetFilesByExtension(ref files, fd, extension);
                }
            }
        }

        /// <summary>
        /// 获取文件夹下所有文件但不遍历文件夹下的文件夹
        /// </summary>
        /// <param name="files"></param>
        /// <param name="dirPath"></param>
        /// <param name="extension"></param>
        public static void GetFilesByExtensionWithoutRecursion(ref List<string> files, string dirPath, string extension = "*")
        {
            // Uses the same filter as GetFilesByExtension but looks only at the top folder's
            // files.
            if (!IsDir(dirPath))
            {
                return;
            }

            foreach (string ff in Directory.GetFiles(dirPath))
            {
                if (extension == "*" || System.IO.Path.GetExtension(ff) == extension)
                {
                    files.Add(ff);
                }
            }
        }

        /// <summary>
        /// 获取文件夹下的所有文件夹
        /// </summary>
        /// <param name="rootPath"></param>
        /// <param name="dirs"></param>
        public static void GetDirNameWithoutRecursion(string rootPath, ref List<string> dirs)
        {
            // Adds only the last name segment of each direct subfolder. Any exception, such as a
            // missing root or denied access, is swallowed and stops the loop, leaving whatever was
            // already added.
            try
            {
                foreach (string subDirPath in Directory.GetDirectories(rootPath)) //递归调用，取得每一个子文件夹
                {
                    dirs.Add(FileHandler.GetFileName(subDirPath));
                }
            }
            catch
            { }
        }

        public static string GetFileName(string file)
        {
            return Path.GetFileName(file);
        }

        public static string GetFileNameWithoutExt(string file)
        {
            return Path.GetFileNameWithoutExtension(file);
        }

        /// <summary>
        /// Returns true only when a new empty file was made. An existing file or any error gives
        /// false.
        /// </summary>
        public static bool CreateFile(string fileName)
        {
            bool succeed = false;

            try
            {
                if (!File.Exists(fileName))
                {
                    // File.Create returns an open stream, and closing it at once releases the
                    // handle so the new file can be opened elsewhere.
                    File.Create(fileName).Close();
                    succeed = true;
                }
                else
                {
                    succeed = false;
                }
            }
            catch (System.Exception)
            {
                succeed = false;
            }
            finally
            {

            }
            return succeed;
        }

        /// <summary>
        /// 硬盘剩余空间
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static long GetHardDiskFreeSpace(string filename)
        {
            Logger.Default.Debug("获取磁盘空间：" + filename);
            // The drive is the text before the first colon. For example, "D:\games" gives "D",
            // then "D:\", which is compared case-insensitively with each DriveInfo.Name. A missing
            // colon or a colon at index 0 returns 0, as does no matching drive. TotalFreeSpace
            // ignores per-user quotas.
            int colon = filename.IndexOf(':');
            string drive = colon > 0 ? filename.Substring(0, colon) : null;
            if (string.IsNullOrEmpty(drive))
            {
                Logger.Default.Debug("获取磁盘空间失败：" + filename);
                return 0;
            }

            long res = 0;
            drive += ":\\";
            foreach (System.IO.DriveInfo info in System.IO.DriveInfo.GetDrives())
            {
                if (info.Name.ToUpper() == drive.ToUpper())
                {
                    res = info.TotalFreeSpace;
                }
            }
            Logger.Default.Debug("获取磁盘空间大小：" + res);
            return res;
        }

        /// <summary>
        /// 获取指定目录及子目录的大小
        /// </summary>
        /// <param name="filePath"></param>
        public static long GetFileSize(string filePath)
        {
            // Sums file lengths recursively, and folders themselves count as zero, so an empty
            // folder is 0. A missing path returns -1, and a -1 from any child aborts the whole sum
            // to -1.
            long size = 0;//初始为0

            if (IsDir(filePath))
            {
                foreach (string childFile in Directory.GetFileSystemEntries(filePath))
                {
                    long s = GetFileSize(childFile);

                    if (s < 0)
                    {
                        return -1;
                    }

                    size += s;
                }
            }
            else
                if (IsFile(filePath))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(filePath);
                    return fi.Length;
                }
                else
                {
                    Logger.Default.Error("文件不存在： ", filePath);
                    return -1;
                }
            return size;
        }

        /// <summary>
        /// Runs on a worker thread and calls back on the main thread. The exception is null on
        /// success. The folder is deleted with all its contents.
        /// </summary>
        public static void DeleteAsync(string dir, Action<Exception> callback)
        {
            Singleton<ThreadManager>.Instance.Create(() =>
            {
                // A folder that does not exist is not an error, and the callback receives null.
                Exception exception = null;

                try
                {
                    if (IsDir(dir))
                    {
                        Directory.Delete(dir, true);
                    }
                }
                catch (Exception e)
                {
                    exception = e;
                    Logger.Default.Fatal(e, "File Copy Fatal");
                }

                Singleton<ThreadManager>.Instance.CallInMainThread(() =>
                {
                    if (callback != null)
                    {
                        callback(exception);
                    }
                });
            });
        }

        public static void CopyDirToAsync(string src, string dest, Action<Exception> callback)
        {
            // Rebuilds the folder tree first so each file's target folder exists before copying.
            // Target paths are made by replacing src with dest in each path, so with src "C:\a"
            // and dest "D:\b", "C:\a\x\y.txt" becomes "D:\b\x\y.txt". The first error stops the
            // copy, leaving a partial result and passing the exception to the callback.
            Singleton<ThreadManager>.Instance.Create(() =>
            {
                Exception exception = null;

                try
                {
                    foreach (string dirPath in Directory.GetDirectories(src, "*", SearchOption.AllDirectories))
                    {
                        Directory.CreateDirectory(dirPath.Replace(src, dest));
                    }

                    foreach (string file in Directory.GetFiles(src, "*.*", SearchOption.AllDirectories))
                    {
                        File.Copy(file, file.Replace(src, dest), true);
                    }
                }
                catch (Exception e)
                {
                    exception = e;
                    Logger.Default.Fatal(e, "File Copy Fatal");
                }

                Singleton<ThreadManager>.Instance.CallInMainThread(() =>
                {
                    if (callback != null)
                    {
                        callback(exception);
                    }
                });
            });
        }

        public static void MoveDirToAsync(string src, string dest, Action<Exception> callback)
        {
            // Directory.Move moves or renames in one step. It throws if dest already exists or
            // lies on another volume.
            Singleton<ThreadManager>.Instance.Create(() =>
            {
                Exception exception = null;

                try
                {
                    Directory.Move(src, dest);
                }
                catch (Exception e)
                {
                    exception = e;
                    Logger.Default.Fatal(e, "File Copy Fatal");
                }

                Singleton<ThreadManager>.Instance.CallInMainThread(() =>
                {
                    if (callback != null)
                    {
                        callback(exception);
                    }
                });
            });
        }

        public static bool RenameDir(string src, string dest)
        {
            // Synchronous form of MoveDirToAsync that returns false after logging the exception.
            try
            {
                Directory.Move(src, dest);
            }
            catch (Exception e)
            {
                Logger.Default.Fatal(e, "File Copy Fatal");
                return false;
            }

            return true;
        }
    }
}
