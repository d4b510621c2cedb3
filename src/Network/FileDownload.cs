using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using WPFLauncher.Util;

namespace WPFLauncher.Network
{
    /// <summary>
    /// Downloads one file on a worker thread, held to a bandwidth limit, and can be paused,
    /// resumed and cancelled.
    /// </summary>
    public class FileDownload
    {
        private const int BUFFER_SIZE = 8192;
        private const int PAUSE_SLEEP_MS = 100;

        private string m_url;
        private string m_path;
        private int m_size;
        private int m_speedLimit;
        private volatile bool m_isPause = false;
        private volatile bool m_isCancel = false;

        /// <summary>
        /// The response's length, or the size given to Init when the response has none.
        /// </summary>
        public long ContentLength { get; private set; }

        public long ByteWritten { get; private set; }

        /// <summary>
        /// True from Start until the download ends, fails or is cancelled.
        /// </summary>
        public bool AllowedToRun { get; private set; }

        /// <summary>
        /// Reported with the byte count of each block written.
        /// </summary>
        public WPFLauncher.Common.Progress<int> Progress { get; set; }

        /// <summary>
        /// Called on the worker thread when the download ends: 0 and null when the file is whole,
        /// else the HTTP status (or -1) and the exception. Not called after Cancel.
        /// </summary>
        public Action<int, Exception> Completed { get; set; }

        /// <summary>
        /// speedLimit is in bytes per second; 0 or less means no limit.
        /// </summary>
        public void Init(string url, string path, int size, int speedLimit)
        {
            m_url = url;
            m_path = path;
            m_size = size;
            m_speedLimit = speedLimit;
        }

        public void Start()
        {
            AllowedToRun = true;
            Singleton<ThreadManager>.Instance.Create(Download);
        }

        public void Pause()
        {
            m_isPause = true;
        }

        public void Resume()
        {
            m_isPause = false;
        }

        public void Cancel()
        {
            m_isCancel = true;
            AllowedToRun = false;
        }

        private void Download()
        {
            int errorCode = 0;
            Exception error = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_url);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (FileStream file = new FileStream(m_path, FileMode.Create, FileAccess.Write))
                {
                    ContentLength = response.ContentLength >= 0 ? response.ContentLength : m_size;
                    byte[] buffer = new byte[BUFFER_SIZE];
                    Stopwatch watch = new Stopwatch();
                    while (true)
                    {
                        while (m_isPause && !m_isCancel)
                        {
                            Thread.Sleep(PAUSE_SLEEP_MS);
                        }
                        if (m_isCancel)
                        {
                            return;
                        }

                        watch.Restart();
                        int count = stream.Read(buffer, 0, buffer.Length);
                        if (count <= 0)
                        {
                            break;
                        }
                        file.Write(buffer, 0, count);
                        ByteWritten += count;
                        if (Progress != null)
                        {
                            Progress.Report(count);
                        }

                        // Each block takes at least the time the limit allows for its bytes.
                        if (m_speedLimit > 0)
                        {
                            long wait = count * 1000L / m_speedLimit - watch.ElapsedMilliseconds;
                            if (wait > 0)
                            {
                                Thread.Sleep((int)wait);
                            }
                        }
                    }
                }
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                errorCode = response != null ? (int)response.StatusCode : -1;
                error = e;
            }
            catch (Exception e)
            {
                errorCode = -1;
                error = e;
            }

            AllowedToRun = false;
            if (error != null)
            {
                Logger.Default.Error(error, "Download Failed: " + m_url);
            }
            if (!m_isCancel && Completed != null)
            {
                Completed(errorCode, error);
            }
        }
    }
}
