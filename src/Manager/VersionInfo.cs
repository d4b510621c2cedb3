/*
 * One patch list entry: Size in bytes, download Url, expected Md5 of the file, plus Version and
 * Name. ToString formats them all for logs.
 */
using System;

namespace WPFLauncher.Manager
{
    public class VersionInfo
    {
        public long Size { set; get; }
        public string Url { set; get; }
        public string Md5 { set; get; }
        public String Version { set; get; }
        public String Name { set; get; }

        public override string ToString()
        {
            return string.Format("Version:{0} Name:{1} Url:{2} Size:{3} Md5:{4}", Version, Name, Url, Size, Md5);
        }
    }
}
