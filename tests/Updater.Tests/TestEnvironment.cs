using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using WPFLauncher.Stubs;
using WPFLauncher.Util;
using Xunit;

// UpdateManager, ConfigManager and the settings files are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Updater.Tests
{
    internal static class TestEnvironment
    {
        private static readonly object m_lock = new object();
        private static bool m_isInit = false;

        /// <summary>
        /// GB2312 for Protocol.GetTextByUrl (built into .NET Framework), the local folders, and
        /// UpdateManager.Init, which may run only once since it adds the errorMsg keys.
        /// </summary>
        public static void Init()
        {
            lock (m_lock)
            {
                if (m_isInit)
                {
                    return;
                }
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                LocalDataHelper.Init();
                Singleton<UpdateManager>.Instance.Init();
                m_isInit = true;
            }
        }

        /// <summary>
        /// A patch server on 127.0.0.1 and a free port, serving a new folder holding the files.
        /// </summary>
        public static PatchServer StartServer(params (string Name, byte[] Data)[] files)
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            foreach (var file in files)
            {
                File.WriteAllBytes(Path.Combine(folder, file.Name), file.Data);
            }
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            PatchServer server = new PatchServer(folder, port);
            server.Start();
            return server;
        }

        /// <summary>
        /// switch.conf set to LOCAL and url.json's WebServerUrl at the server, then read.
        /// </summary>
        public static void UseLocalUrls(PatchServer server)
        {
            Init();
            File.WriteAllText(LocalDataHelper.ApplicationConfigPath + @"switch.conf", "{\"Switch\":\"LOCAL\"}");
            File.WriteAllText(LocalDataHelper.ApplicationConfigPath + "/url.json", "{\"WebServerUrl\":\"" + server.Url + "\"}");
            Singleton<ConfigManager>.Instance.InitUrlConfig();
        }

        public static byte[] Bytes(int count, int seed)
        {
            byte[] data = new byte[count];
            new System.Random(seed).NextBytes(data);
            return data;
        }
    }
}
