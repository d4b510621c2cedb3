/*
 * Wraps an NLog logger in a fixed set of level methods, plus Assert helpers that log at Error
 * level only when the condition is false. The static constructor creates the shared Default
 * instance. It also points the NLog configuration variable LogDirectory at
 * LocalDataHelper.LogPath, so targets using that variable write under the updater log folder.
 */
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
            Default = new Logger(NLog.LogManager.GetCurrentClassLogger());

            // Requires a loaded NLog configuration, because LogManager.Configuration is null
            // without one and this line would then make the type's initialisation fail.
            NLog.LogManager.Configuration.Variables["LogDirectory"] = LocalDataHelper.LogPath;
        }

        private Logger(NLog.Logger logger)
        {
            this.logger = logger;  
        }

        /// <summary>
        /// Creates a separate logger under the given NLog name, sharing the same configuration as
        /// Default.
        /// </summary>
        public Logger(string name) : this(NLog.LogManager.GetLogger(name))
        {
        }

        /// <summary>
        /// The message is an NLog format string, so braces in it are read as placeholders for args.
        /// </summary>
        public void Debug(string msg, params object[] args)
        {
            logger.Debug(msg, args);
        }

        public void Debug(Exception err, string msg)
        {
            logger.Debug(err, msg);
        }

        public void Debug(Exception err)
        {
            // The exception's own message becomes the log text, so a null exception throws here.
            logger.Debug(err, err.Message);
        }

        public void Info(string msg, params object[] args)
        {
            logger.Info(msg, args);
        }

        public void Info(Exception err, string msg)
        {
            logger.Info(err, msg);
        }

        public void Trace(string msg, params object[] args)
        {
            logger.Trace(msg, args);
        }

        public void Warn(string msg, params object[] args)
        {
            logger.Warn(msg, args);
        }

        public void Trace(Exception err, string msg)
        {
            logger.Trace(err, msg);
        }

        public void Error(string msg, params object[] args)
        {
            logger.Error(msg, args);
        }

        public void Error(Exception err, string msg)
        {
            logger.Error(err, msg);
        }

        public void Fatal(string msg, params object[] args)
        {
            logger.Fatal(msg, args);
        }

        public void Fatal(Exception err, string msg)
        {
            logger.Fatal(err, msg);
        }

        /// <summary>
        /// The Assert overloads never throw or halt execution; they only log at Error level.
        /// </summary>
        public void Assert(bool condition, string message)
        {
            if (!condition)
            {
                logger.Error(message);
            }
        }

        public void Assert(bool condition)
        {
            if (!condition)
            {
                logger.Error("Assert Failed");
            }
        }

        public void Assert(bool condition, string message, string detailMessage)
        {
            if (!condition)
            {
                logger.Error(message + " " + detailMessage);
            }
        }

        private NLog.Logger logger;
    }
}
