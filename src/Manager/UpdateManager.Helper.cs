/*
 * Orders version strings numerically and lists update error codes.
 */
using System;
using System.Collections.Generic;
using WPFLauncher.Common;

namespace WPFLauncher.Manager
{
    public class ComVersion : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // A string that fails the format check is compared as 0.0.0.0.
            if (!UpdateManager.CheckVersionFormat(x))
            {
                x = "0.0.0.0";
            }
            if (!UpdateManager.CheckVersionFormat(y))
            {
                y = "0.0.0.0";
            }
            string[] xValues = x.Split('.');

            string[] yValues = y.Split('.');

            int count = Math.Min(xValues.Length, yValues.Length);
            
            // Parts compare as integers from left to right. For 1.10.0 against 1.9.5, 10 - 9 = 1,
            // so 1.10.0 is newer.
            for (int i = 0; i < count; i++)
            {
                // "01" and "1" differ as text but not as numbers, so the next part decides.
                int diff = int.Parse(xValues[i]) - int.Parse(yValues[i]);
                if (diff != 0)
                {
                    return diff;
                }
            }
            // When all shared parts are equal the longer string is greater, so 1.2 sorts before
            // 1.2.0.
            return xValues.Length - yValues.Length;
        }
    }

    /// <summary>
    /// Codes passed to UpdateManager.OnError to tell which step failed.
    /// </summary>
    public class ErrorCode
    {
        /// <summary>
        /// 更新失败
        /// </summary>
        public const int FAILED = 1;
        /// <summary>
        /// 网络
        /// </summary>
        public const int NETWORK_FAILED = 2;
        /// <summary>
        /// 安装
        /// </summary>
        public const int INSTALL_FAILED = 3;
        /// <summary>
        /// 磁盘错误
        /// </summary>
        public const int DISK_ERROR = 4;

        public const int CHECK_UPDATE_FAILED = 5; 
    }
}
