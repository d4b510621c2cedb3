using System;

namespace WPFLauncher.Util
{
    public class Logger
    {
        public static Logger Default
        {
            get;
            private set;
        }

        static Logger()
        {
            // LogPath must be set before NLog writes, which is why this static constructor points
            // the LogDirectory variable at it. Reading LocalDataHelper here also runs its static
            // initializers.
            Default = new Logger(NLog.LogManager.GetCurrentClassLogger());

            NLog.LogManager.Configuration.Variables["LogDirectory"] = LocalDataHelper.LogPath;
        }

        private Logger(NLog.Logger logger)
        {
            this.logger = logger;  
        }

        public Logger(string name) : this(NLog.LogManager.GetLogger(name))
        {
        }

        /// <summary>
        /// The logging methods have empty bodies, so nothing passed to them is recorded.
        /// </summary>
        public void Debug(string msg, params object[] args)
        {
        }

        public void Debug(Exception err, string msg)
        {
        }

        public void Debug(Exception err)
        {
        }

        public void Info(string msg, params object[] args)
        {
        }

        public void Info(Exception err, string msg)
        {
        }

        public void Trace(string msg, params object[] args)
        {
        }

        public void Warn(string msg, params object[] args)
        {
        }

        public void Trace(Exception err, string msg)
        {
        }

        public void Error(string msg, params object[] args)
        {
        }

        public void Error(Exception err, string msg)
        {
        }

        public void Fatal(string msg, params object[] args)
        {
        }

        public void Fatal(Exception err, string msg)
        {
        }

        public void Assert(bool condition, string message)
        {
        }

        public void Assert(bool condition)
        {
        }

        public void Assert(bool condition, string message, string detailMessage)
        {
        }

        private NLog.Logger logger;
    }
}
