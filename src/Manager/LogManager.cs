using System.Collections.Generic;
using WPFLauncher.Common;
using WPFLauncher.Util;

namespace WPFLauncher.Manager
{
    /// <summary>
    /// Sent with every log; Web reads the public properties through reflection.
    /// </summary>
    public class LogPublicData
    {
        public string updater_version { get; set; }
        public string os_version { get; set; }
        public string os_language { get; set; }
        public string net_version { get; set; }
    }

    public class LogManager : Singleton<LogManager>
    {
        private LogPublicData m_publicData = null;

        /// <summary>
        /// Fills the public data once and lets UpdateManager report its runs.
        /// </summary>
        public void Init()
        {
            if (m_publicData == null)
            {
                m_publicData = new LogPublicData()
                {
                    updater_version = FileVersionHelper.GetVersion(),
                    os_version = EnvirObtainer.GetOSVersion(),
                    os_language = EnvirObtainer.GetOSLanguage(),
                    net_version = EnvirObtainer.GetNetVersion()
                };
            }
            Singleton<UpdateManager>.Instance.isLogInit = true;
        }

        public void LogUpdate(string version, string startTime, string status, string endTime, string costTime)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["version"] = version;
            dict["start_time"] = startTime;
            dict["status"] = status;
            dict["end_time"] = endTime;
            dict["cost_time"] = costTime;
            Web.LogUpdate(m_publicData, dict);
        }
    }
}
