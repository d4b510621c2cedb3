/*
 * Picks which server-list file the launcher uses, based on a saved switch value, and defines the
 * settings read from that file. SwitchConfig.Create loads switch.conf, logs the value, and maps it
 * to a location stored in the static UrlConfig.configFile. UrlConfig.Create() then passes that
 * location to the inherited loader, while UrlConfig.Create(string) parses a JSON string directly.
 * The static configFile is the only state the two classes share, so SwitchConfig.Create has to run
 * before the parameterless UrlConfig.Create. A new SwitchConfig defaults to RELEASE and is saved
 * straight away.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using WPFLauncher.Common;
using WPFLauncher.Network;
using WPFLauncher.Util;

namespace WPFLauncher.Manager
{
    public class SwitchConfig : Configuration
    {
        /// <summary>
        /// Each constant's text is the same as its name. Create maps these values, and only these,
        /// to a server-list location.
        /// </summary>
        public const string DEV_95 = "DEV_95";
        public const string QA = "QA";
        public const string QA_5 = "QA_5";
        public const string QA_10 = "QA_10";
        public const string QA_101 = "QA_101";
        public const string QA_153 = "QA_153";
        public const string QA_154 = "QA_154";
        public const string QA_28 = "QA_28";
        public const string QA_29 = "QA_29";
        public const string FINAL_03 = "FINAL_03";
        public const string RELEASE = "RELEASE";
        public const string FINAL_04 = "FINAL_04";
        public const string WEB_STAGING_95 = "WEB_STAGING_95";
        public const string WEB_NEXTDEV_95 = "WEB_NEXTDEV_95";
        public const string WEB_STAGING_101 = "WEB_STAGING_101";
        public const string WEB_NEXTDEV_101 = "WEB_NEXTDEV_101";
        public const string WEB_LOCAL3000_95 = "WEB_LOCAL3000_95";
        public const string WEB_LOCALHOST_95 = "WEB_LOCALHOST_95";
        public const string SIM_34 = "SIM_34";
        public const string LOCAL = "LOCAL";
        public const string EXP = "EXP";
        public const string STRESS = "STRESS";

        /// <summary>
        /// Create compares this with an exact, case-sensitive string match, so a value such as
        /// "release" selects no case.
        /// </summary>
        public string Switch { get; set; }

        public static SwitchConfig Create()
        {
            // The file name is appended with no separator, so the path is only correct if
            // ApplicationConfigPath already ends with one.
            SwitchConfig config = Create<SwitchConfig>(LocalDataHelper.ApplicationConfigPath + @"switch.conf");
            Logger.Default.Info("SWITCH : " + config.Switch);

            // There is no default branch. A value that matches no case, including null, leaves
            // configFile as it was, so the later UrlConfig.Create() reads whatever location was
            // set before, or null if nothing was set.
            switch (config.Switch)
            {
                case QA:
                    UrlConfig.configFile = @"https://updates.example/serverlist/qa.0.4.json";
                    break;
                case QA_5:
                    UrlConfig.configFile = @"http://192.168.46.5:10103/url.json";
                    break;
                case DEV_95:
                    UrlConfig.configFile = @"https://test.updates.example/static/serverlist/dev95_v02.json";
                    break;
                case QA_10:
                    UrlConfig.configFile = @"https://test.updates.example/static/serverlist/qa10_v02.json";
                    break;
                case QA_101:
                    UrlConfig.configFile = @"http://192.168.41.101:10103/url.json";
                    break;
                case QA_153:
                    UrlConfig.configFile = @"http://192.168.41.153:10103/url.json";
                    break;
                case QA_154:
                    UrlConfig.configFile = @"http://192.168.41.154:10103/url.json";
                    break;
                case QA_28:
                    UrlConfig.configFile = @"https://test.updates.example/static/serverlist/qa28_v02.json";
                    break;
                case QA_29:
                    UrlConfig.configFile = @"https://test.updates.example/static/serverlist/qa29_v02.json";
                    break;
                case FINAL_03:
                    UrlConfig.configFile = @"https://updates.example/serverlist/release.0.3.json";
                    break;
                case FINAL_04:
                    UrlConfig.configFile = @"https://admin.updates.example/serverlist/release.0.4.0.json";
                    break;
                case WEB_LOCALHOST_95:
                    UrlConfig.configFile = @"https://test.updates.example/static/serverlist/web_localhost_95_v02.json";
                    break;
                case WEB_LOCAL3000_95:
                    UrlConfig.configFile = @"https://test.updates.example/static/serverlist/web_local3000_95_v02.json";
                    break;
                case WEB_STAGING_95:
                    UrlConfig.configFile = @"https://test.updates.example/static/serverlist/web_staging_95_v02.json";
                    break;
                case WEB_NEXTDEV_95:
                    UrlConfig.configFile = @"https://test.updates.example/static/serverlist/web_nextdev_95_v02.json";
                    break;
                case WEB_STAGING_101:
                    UrlConfig.configFile = @"https://test.updates.example/static/serverlist/web_staging_101_v02.json";
                    break;
                case WEB_NEXTDEV_101:
                    UrlConfig.configFile = @"https://test.updates.example/static/serverlist/web_nextdev_101_v02.json";
                    break;
                case SIM_34:
                    UrlConfig.configFile = @"https://updates.example/serverlist/sim34_v02.json";
                    break;
                case EXP:
                    UrlConfig.configFile = @"https://updates.example/serverlist/experience.0.4.json";
                    //更改为体验服
                    break;
                case LOCAL:
                    // LOCAL is the only case that points to a file under the application config
                    // folder instead of an http or https address.
                    UrlConfig.configFile = LocalDataHelper.ApplicationConfigPath + "/url.json";
                    break;
                case RELEASE:
                    // RELEASE is also the value the constructor writes, so a newly created
                    // SwitchConfig selects this list.
                    UrlConfig.configFile = @"https://updates.example/serverlist/release.json";
                    break;
                case STRESS:
                    UrlConfig.configFile = @"https://updates.example/serverlist/stress.json";
                    break;
            }

            return config;
        }

        /// <summary>
        /// Every construction sets Switch to RELEASE and then calls the inherited Save, so
        /// constructing an instance also persists that default.
        /// </summary>
        public SwitchConfig()
        {
            Switch = RELEASE;
            Save();
        }
    }

    public class UrlConfig : Configuration
    {
        /// <summary>
        /// This static property is shared by all instances. It is assigned in SwitchConfig.Create
        /// and read by the parameterless Create below, and it stays null until something assigns
        /// it.
        /// </summary>
        public static string configFile
        {
            get;
            set;
        }

        /// <summary>
        /// Builds settings from JSON text that has already been fetched. A parse failure does not
        /// throw to the caller: it is logged together with the raw JSON, and the caller gets an
        /// empty instance instead.
        /// </summary>
        public static UrlConfig Create(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<UrlConfig>(json);
            }
            catch (System.Exception e)
            {
                Logger.Default.Fatal(e, "JSON: " + json);
                Logger.Default.Fatal("CONFIGURATION JSON ERROR FROM REMOTE");
            }

            // This is reached only after an exception. The empty object's properties and lists are
            // all null, so callers must check each value before using it.
            return new UrlConfig();
        }

        /// <summary>
        /// Passes the location chosen by SwitchConfig.Create, either a URL or a local path for
        /// LOCAL, to the inherited generic loader.
        /// </summary>
        public static UrlConfig Create()
        {
            return Create<UrlConfig>(configFile);
        }

        /// <summary>
        /// Newtonsoft uses this parameterless constructor during deserialization. Nothing is
        /// initialised here, so any key missing from the JSON leaves its property null.
        /// </summary>
        public UrlConfig()
        {

        }

        /// <summary>
        /// Properties are filled by Newtonsoft, which matches JSON keys to these names
        /// case-insensitively by default.
        /// </summary>
        public String NewsVideo
        {
            get;
            set;
        }

        public String GameCenter
        {
            get;
            set;
        }
        public String ComponentCenter
        {
            get;
            set;
        }
        public String GameDetail
        {
            get;
            set;
        }
        public String CompDetail
        {
            get;
            set;
        }

        // 内嵌网页地址
        public String EmbedWebPageUrl
        {
            get;
            set;
        }

        // newsfeed前缀地址
        public String VideoPrefix
        {
            get;
            set;
        }

        // 新媒人访问newsfeed视频地址        
        public String NewsVideoUrl
        {
            get;
            set;
        }


        // 客户端访问游戏中心主页面地址
        public String GameCenterUrl
        {
            get;
            set;
        }

        // 客户端访问游戏中心主页面地址
        public String ComponentCenterUrl
        {
            get;
            set;
        }

        // 客户端访问游戏中心game中的swf地址
        public String GameDetailUrl
        {
            get;
            set;
        }

        // 客户端访问游戏中心component中的swf地址
        public String CompDetailUrl
        {
            get;
            set;
        }

        // 客户端访问实况视频链接
        public String VideoMediaUrl
        {
            get;
            set;
        }

        // 客户端访问服务器地址
        public String SeadraUrl
        {
            get;
            set;
        }

        // 获取其它端口配置信息
        public String AuthorityUrl
        {
            get;
            set;
        }

        // 获取CDN信息
        public String CdnUrl
        {
            get;
            set;
        }


        // 获取直播地址
        public String LiveUrl
        {
            get;
            set;
        }

        public String ForumUrl
        {
            get;
            set;
        }

        public String CustomerServiceUrl
        {
            get;
            set;
        }
        /// <summary>
        /// The chat server has both this single address and ChatServerList below, and the two are
        /// read from separate JSON keys.
        /// </summary>
        public string ChatServerUrl
        {
            get;
            set;
        }
        public string WebServerUrl
        {
            get;
            set;
        }

        public String TransferServerUrl
        {
            get;
            set;
        }

        // 静态页版本查询地址
        public String StaticWebVersionUrl
        {
            get;
            set;
        }
        /// <summary>
        /// A host and port pair inside the server lists. An entry with no port in the JSON keeps
        /// Port at 0.
        /// </summary>
        public class Address
        {
            public string IP { get; set; }
            public int Port { get; set; }
        }
        /// <summary>
        /// These are null rather than empty when the JSON has no such key, so check for null before
        /// iterating.
        /// </summary>
        public List<Address> ChatServerList { get; set; }

        /// <summary>
        /// Filled the same way as ChatServerList, and kept separate from the single
        /// TransferServerUrl string.
        /// </summary>
        public List<Address> TransferServerList { get; set; }
    }
}
