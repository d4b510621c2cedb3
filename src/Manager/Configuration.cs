/*
 * Base class for settings objects stored as JSON files. Create loads an instance through a
 * JsonHelper, or builds a default one, then attaches the helper and writes the object back. After
 * that, Save persists the whole object through the helper.
 */
using WPFLauncher.Common;
using WPFLauncher.Util;

namespace WPFLauncher.Manager
{
    abstract public class Configuration
    {
        protected JsonHelper m_confHelper;

        protected Configuration()
        {
            
        }

        public void Save()
        {
            // The helper is null until Create attaches it, so any Save made during construction,
            // such as one from a subclass setter, writes nothing.
            if(m_confHelper != null)
            {
                m_confHelper.SetEntity(this);
            }
        }

        public static ConfigType Create<ConfigType>(string filename) where ConfigType : Configuration, new()
        {
            ConfigType configType = null;
            
            FileHandler.CreateDir(FileHandler.GetFileDir(filename));
            JsonHelper confHelper = JsonHelper.Create<ConfigType>(filename);
            configType = confHelper.GetEntity<ConfigType>(configType);
            if (configType == null)
            {
                configType = new ConfigType();
            }
            configType.m_confHelper = confHelper;
            configType.Save();
            return configType;
        }
    }
}
