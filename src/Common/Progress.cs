using System;

namespace WPFLauncher.Common
{
    /// <summary>
    /// Report calls the handler at once, on the reporting thread.
    /// </summary>
    public class Progress<T>
    {
        private readonly Action<T> m_handler;

        public Progress(Action<T> handler)
        {
            m_handler = handler;
        }

        public void Report(T value)
        {
            m_handler(value);
        }
    }
}
