using System;

namespace WPFLauncher.Common
{
    /// <summary>
    /// One instance per T, made on first use of Instance. Lazy makes the first use safe when a
    /// worker thread and the UI thread reach it at once.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static readonly Lazy<T> m_instance = new Lazy<T>(() => new T(), true);

        public static T Instance
        {
            get { return m_instance.Value; }
        }
    }
}
