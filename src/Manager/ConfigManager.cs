/*
 * Loads and holds the launcher's URL, update and update QA configuration as one shared instance.
 * Init must run before Url, Update or UpdateQA are read, since all three stay null until then. The
 * URL config is loaded first, then the two update configs.
 */
using WPFLauncher.Common;
using WPFLauncher.Util;

namespace WPFLauncher.Manager
{
    public class ConfigManager : Singleton<ConfigManager>
    {
        private UrlConfig m_urlConfig = null;
        private UpdateConfig m_updateConfig = null;

        //更新新QA
        private UpdateConfigQA m_updateConfigQA = null;

        public UpdateConfigQA UpdateQA
        {
            get { return m_updateConfigQA; }
        }

        public void Init()
        {
            InitConfig();
        }
        private void InitConfig()
        {
            InitUrlConfig();
            InitUpdateConfig();
        }

        public void InitUrlConfig()
        {
            SwitchConfig sconfig = SwitchConfig.Create();
            // Only the exact switch value "LOCAL" reads the URL config locally. Any other value
            // fetches JSON from UrlConfig.configFile and builds the config from it.
            if (sconfig.Switch == "LOCAL")
            {
                m_urlConfig = UrlConfig.Create();
            }
            else
            {
                Logger.Default.Info("URL CONFIG WEB SITE : " + UrlConfig.configFile);
                string json = Protocol.GetTextByUrl(UrlConfig.configFile);
                m_urlConfig = UrlConfig.Create(json);
                Logger.Default.Info("URL CONFIG JSON : " + json);
            }
        }

        public void InitUpdateConfig()
        {
            m_updateConfig = UpdateConfig.Create();
            // Without the QA file a default UpdateQA object is used, so UpdateQA is never null
            // after Init.
            m_updateConfigQA = FileHandler.IsFile(UpdateConfigQA.FILENAME) ? UpdateConfigQA.Create() : new UpdateConfigQA();
        }

        public UrlConfig Url
        {
            get { return m_urlConfig;  }
        }

        public UpdateConfig Update
        {
            get { return m_updateConfig;  }
        }
    }
}
