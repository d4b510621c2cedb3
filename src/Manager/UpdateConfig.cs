/*
 * Holds three update flags persisted in update.conf under the application config path. Every
 * setter saves the whole object immediately, and Create returns the instance bound to that file.
 */
using WPFLauncher.Util;

namespace WPFLauncher.Manager
{
    public class UpdateConfig : Configuration
    {
        static string FILENAME = LocalDataHelper.ApplicationConfigPath + "/update.conf";

        bool m_isSetAutoUpdate = false;
        bool m_needDisplayUpdate = false;
        bool m_isAutoUpdate = false;

        public bool IsSetAutoUpdate
        {
            get { return m_isSetAutoUpdate; }
            set { m_isSetAutoUpdate = value; Save(); }
        }

        public bool NeedDisplayUpdate
        {
            get { return m_needDisplayUpdate; }
            set { m_needDisplayUpdate = value; Save(); }
        }

        public bool IsAutoUpdate
        {
            get { return m_isAutoUpdate; }
            set { m_isAutoUpdate = value; Save(); }
        }

        public UpdateConfig()
        {
            // These setters call Save, but Create attaches the helper only after the constructor
            // returns, so nothing is written here.
            IsSetAutoUpdate = false;
            NeedDisplayUpdate = false;
            IsAutoUpdate = false;
        }

        public static UpdateConfig Create()
        {
            return Configuration.Create<UpdateConfig>(FILENAME);
        }
    }
}
