using System;
using System.IO;
using System.Threading;
using WPFLauncher.Network;
using WPFLauncher.Stubs;
using Xunit;

namespace Updater.Tests
{
    public class FileDownloadTests : IDisposable
    {
        // The limit that PatchDownloadManager passes, in bytes per second.
        private const int SPEED_LIMIT = 32768;

        private readonly byte[] m_data = TestEnvironment.Bytes(48000, 1);
        private readonly PatchServer m_server;
        private readonly string m_path = Path.GetTempFileName();
        private readonly ManualResetEventSlim m_done = new ManualResetEventSlim();
        private int m_errorCode = int.MinValue;
        private Exception m_error;

        public FileDownloadTests()
        {
            m_server = TestEnvironment.StartServer(("1.0.1.0_patch.zip", m_data));
        }

        public void Dispose()
        {
            m_server.Stop();
        }

        private FileDownload Start(string name)
        {
            FileDownload download = new FileDownload();
            download.Init(m_server.Url + "/" + name, m_path, m_data.Length, SPEED_LIMIT);
            download.Completed = (code, e) =>
            {
                m_errorCode = code;
                m_error = e;
                m_done.Set();
            };
            download.Start();
            return download;
        }

        private static void WaitForBytes(FileDownload download)
        {
            SpinWait.SpinUntil(() => download.ByteWritten > 0, 5000);
        }

        [Fact]
        public void FetchesTheWholeFile()
        {
            FileDownload download = Start("1.0.1.0_patch.zip");
            Assert.True(download.AllowedToRun);

            Assert.True(m_done.Wait(10000));
            Assert.Equal(0, m_errorCode);
            Assert.Null(m_error);
            Assert.Equal(m_data.Length, download.ContentLength);
            Assert.Equal(download.ContentLength, download.ByteWritten);
            Assert.Equal(m_data, File.ReadAllBytes(m_path));
            Assert.False(download.AllowedToRun);
        }

        [Fact]
        public void AMissingFileGivesAnErrorCodeAndTheException()
        {
            FileDownload download = Start("1.0.2.0_missing.zip");

            Assert.True(m_done.Wait(10000));
            Assert.NotEqual(0, m_errorCode);
            Assert.NotNull(m_error);
            Assert.False(download.AllowedToRun);
        }

        [Fact]
        public void PauseHoldsTheCountAndResumeFinishes()
        {
            FileDownload download = Start("1.0.1.0_patch.zip");
            WaitForBytes(download);

            download.Pause();
            Thread.Sleep(500);
            long held = download.ByteWritten;
            Thread.Sleep(500);
            Assert.Equal(held, download.ByteWritten);
            Assert.True(held < m_data.Length);

            download.Resume();
            Assert.True(m_done.Wait(10000));
            Assert.Equal(0, m_errorCode);
            Assert.Equal(m_data.Length, download.ByteWritten);
        }

        [Fact]
        public void CancelStopsForGoodWithoutCompleted()
        {
            FileDownload download = Start("1.0.1.0_patch.zip");
            WaitForBytes(download);

            download.Cancel();
            Assert.False(download.AllowedToRun);
            Assert.False(m_done.Wait(2000));
            Assert.True(download.ByteWritten < m_data.Length);
        }
    }
}
