/*
 * Collects descriptive strings about the running machine: the OS caption from a WMI query, and the
 * OS version, installed UI language and CLR version from the runtime. Each method is static and
 * independent of the others.
 */
using System;
using System.Globalization;
using System.Management;

namespace WPFLauncher.Util
{
    class EnvirObtainer
    {
        /// <summary>
        /// 获取操作系统名称
        /// </summary>
        /// <returns>操作系统名称,例如Microsoft Windows 10 专业版</returns>
        public static string GetOSFriendlyName()
        {
            string result = string.Empty;
            // Takes the Caption of the first Win32_OperatingSystem row and stops. If the query
            // returns no rows, the empty string set above is returned.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
            using (ManagementObjectCollection results = searcher.Get())
            foreach (ManagementObject os in results)
            {
                result = os["Caption"].ToString();
                break;
            }
            return result;
        }

        /// <summary>
        /// 获取操作系统版本号
        /// </summary>
        /// <returns>操作系统版本号，例如Microsoft Windows NT 6.2.9200.0</returns>
        public static string GetOSVersion()
        {
            return Environment.OSVersion.VersionString;
        }

        /// <summary>
        /// 获取操作系统的默认语言
        /// </summary>
        /// <returns>操作系统默认语言，例如中文(简体，中国)</returns>
        public static string GetOSLanguage()
        {
            // InstalledUICulture is the language the OS was installed with, so changing the
            // current thread's culture does not change this value.
            return CultureInfo.InstalledUICulture.DisplayName;
        }

        /// <summary>
        /// 获取CLR版本（.net框架版本），其中我们只需要核心版本
        /// </summary>
        /// <returns>.net框架核心版本，例如4.0.30319.34003</returns>
        public static string GetNetVersion()
        {
            // Environment.Version gives the CLR version, which can differ from the version of the
            // installed framework product.
            return Environment.Version.ToString();
        }
    }
}
