/*
 * Holds the shared application status and ties it to message box display.
 */
using WPFLauncher.Common;
using WPFLauncher.Util;

namespace WPFLauncher.Manager
{
	public class ModelManager : Singleton<ModelManager>
	{
        public ModelManager()
        {
           
		}

        private AStatus m_appStatus;
		public AStatus AppStatus
		{ 
			get
			{ 
				return m_appStatus;
			}		
			set
			{
                m_appStatus = value;
                // Setting BEKICKED or LOSENETWORK turns message boxes off; any other status turns
                // them back on.
                CustomMessageBox.AllowShow = m_appStatus != AStatus.BEKICKED && m_appStatus != AStatus.LOSENETWORK;//可以显示相应提示
            }	
				
		}
	}
}
