/*
 * Holds one JSON file path and loads or saves objects through Newtonsoft.Json. Loading falls back
 * to a caller-supplied default when the file is missing or unreadable. A file that fails to parse
 * is deleted before the default is used, so the next save starts fresh. Saving writes indented
 * JSON.
 */
using System;
using Newtonsoft.Json;

namespace WPFLauncher.Util
{
    public class JsonHelper
    {
        public static JsonHelper Create<Type>(string InFileName) where Type:class
        {
            return new JsonHelper(InFileName);
        }

        private JsonHelper(string InFileName)
        {
            m_fileName = InFileName;
        }

        public string GetFileName()
        {
            return m_fileName;
        }
        /// <summary>
        /// The default is returned as the same instance, not a copy. An empty file or the text
        /// "null" deserializes to null, which is returned instead of the default.
        /// </summary>
        public T GetEntity<T>(T defaultEntity) where T : class
        {
            if (!FileHandler.IsFile(m_fileName))
            {
                return defaultEntity;
            }
            string str = null;

            try
            {
                str = FileHandler.Read(m_fileName);
            }
            catch (Exception e)
            {
                str = null;
                FileHandler.Delete(m_fileName);
                Logger.Default.Error(e, "GetEntity Reader JSON Error");
            }

            T t;

            if (str != null)
            {
                try
                {
                    t = JsonConvert.DeserializeObject<T>(str);
                }
                catch
                {
                    FileHandler.Delete(m_fileName);
                    t = defaultEntity;
                }
            }
            else
            {
                return defaultEntity;
            }

            return t;
        }

        /// <summary>
        /// If serializing or writing throws, the existing file is deleted and an Error is logged
        /// through Assert(false, ...), so nothing reaches the caller.
        /// </summary>
        public void SetEntity(object entity)
        {
            try
            {
                string jsonString = JsonConvert.SerializeObject(entity, Newtonsoft.Json.Formatting.Indented);

                FileHandler.Write(m_fileName, jsonString);
            }
            catch
            {
                FileHandler.Delete(m_fileName);
                Logger.Default.Assert(false, "SetEntity JSON Error(" + m_fileName + ")");
            }
        }

        private string m_fileName;
    }
}
