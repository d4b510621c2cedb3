/*
 * Keeps update endpoints and timing values in update_qa.conf. The constructor supplies the
 * defaults used when the file yields no stored object, and Create loads the object and saves it
 * back.
 */
using WPFLauncher.Util;

namespace WPFLauncher.Manager
{
    //更新内容页配置
    public class UpdateConfigQA : Configuration
    {
        public static string FILENAME = LocalDataHelper.ApplicationConfigPath + "/update_qa.conf";

        //更新的version地址
        public string UpdateVersionUrl { get; set; }
        //上一次更新时间
        public string UpdateTime { get; set; }
        //更新间隔时间
        public int UpdateInterval { get; set; }
        //最近更新访问地址
        public string UpdateNoticeUrl { get; set; }
        //更新内容的地址
        public string UpdateContentUrl { get; set; }

        /// <summary>
        /// Unlike in UpdateConfig, these are auto-properties, so assigning one does not save
        /// anything; changes reach the file only when Save is called.
        /// </summary>
        public UpdateConfigQA()
        {
            this.UpdateVersionUrl = "https://update.example/pl/java_patchlist";
            this.UpdateNoticeUrl = "http://news.example/news/update/index.html";
            this.UpdateContentUrl = "";
            this.UpdateTime = "00:00:00";
            this.UpdateInterval = 86400000;
        }

        public static UpdateConfigQA Create()
        {
            return Configuration.Create<UpdateConfigQA>(FILENAME);
        }
    }
}
