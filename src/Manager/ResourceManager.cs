using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using WPFLauncher.Common;
using WPFLauncher.Util;

namespace WPFLauncher.Manager
{
    /// <summary>
    /// The UI texts, read from the string table embedded in Updater.exe, so a copy of the
    /// updater in a temporary folder still has them. It touches no WPF, so worker threads may
    /// use it.
    /// </summary>
    public class ResourceManager : Singleton<ResourceManager>
    {
        private const string STRING_TABLE = "Strings.json";

        private JObject m_strings;

        public ResourceManager()
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(STRING_TABLE))
            using (StreamReader reader = new StreamReader(stream))
            {
                m_strings = JObject.Parse(reader.ReadToEnd());
            }
        }

        public string GetString(string key)
        {
            return Get<string>(key);
        }

        /// <summary>
        /// A key that is not in the table gives default(T), and is logged.
        /// </summary>
        public T Get<T>(string key)
        {
            JToken value;
            if (m_strings.TryGetValue(key, out value))
            {
                return value.ToObject<T>();
            }
            Logger.Default.Error("Resource not found: {0}", key);
            return default(T);
        }

        public static bool ResourceExists(string uri)
        {
            return ResourceHandler.CanLoadResource(new Uri(uri, UriKind.RelativeOrAbsolute));
        }
    }
}
