using System;
using System.Collections.Generic;
using System.IO;
 
namespace ClosedCAVE.Helper.Logging {

    /// <summary>
    /// Each instance writes through Write, and the static helpers forward the caller's tag to one
    /// shared logger. Debug messages are also queued for log.txt.
    /// </summary>
    public abstract class Log : ILog {
        
        /// <summary>
        /// Appends every queued line to log.txt in one file open. Nothing is written while the
        /// queue is empty.
        /// </summary>
        public static void Update() {
            if (mLogQueue.Count > 0) {
                using (StreamWriter sw = File.AppendText("log.txt")) {
                    while (mLogQueue.Count > 0) sw.WriteLine(mLogQueue.Dequeue());
                }
            }
        }

        private static void AddToQueue(String pMsg) {
            mLogQueue.Enqueue(pMsg);
        }

        /// <summary>
        /// Formats a log line for the console and for log.txt alike: a null format gives "null",
        /// and a format string that does not match its arguments is logged as it is, instead of
        /// throwing.
        /// </summary>
        protected static String Format(String pFormat, object[] pArgs) {
            String msg = "null";
            if (pFormat != null) {
                try {
                    msg = String.Format(pFormat, pArgs);
                } catch (FormatException) {
                    msg = pFormat;
                }
            }
            return msg;
        }
        /// <summary>
        /// Debug messages wait here until Update writes them to the file.
        /// </summary>
        private static Queue<String> mLogQueue = new Queue<string>();

        /// <summary>
        /// True once the first logger has emptied log.txt.
        /// </summary>
        private static bool sLogFileEmptied = false;

        /// <summary>
        /// Creating this logger runs the Log constructor, which empties log.txt.
        /// </summary>
        private static readonly Log sLog = (Log)LogFactory.GetLogger("DEBUG");
        
        private LogLevel mLevel;

        


        protected abstract void Write(LogLevel pLevel, String pTag, String pFormat, params object[] pArgs);

        protected Log(LogLevel pLevel) {
            mLevel = pLevel;
            // Only the first logger truncates log.txt, so lines already flushed stay.
            if (!sLogFileEmptied) {
                File.WriteAllText("log.txt", String.Empty);
                sLogFileEmptied = true;
            }
        }

        public LogLevel Level {
            get {
                return mLevel;
            }
            set {
                mLevel = value;
            }
        }

        public void v(String pFormat, params object[] pArgs) {
            if (mLevel <= LogLevel.Verbose) {
                Write(LogLevel.Verbose, "", pFormat, pArgs);
            }
        }

        public void d(String pFormat, params object[] pArgs) {
            if (mLevel <= LogLevel.Debug) {
                Write(LogLevel.Debug, "", pFormat, pArgs);
            }
            // The line is queued even when the level filters out console output.
            AddToQueue(Format(pFormat, pArgs));
        }

        public void w(String pFormat, params object[] pArgs) {
            if (mLevel <= LogLevel.Warn) {
                Write(LogLevel.Warn, "", pFormat, pArgs);
            }
        }

        public void e(String pFormat, params object[] pArgs) {
            if (mLevel <= LogLevel.Error) {
                Write(LogLevel.Error, "", pFormat, pArgs);
            }
        }
        public void f(String pFormat, params object[] pArgs) {
            if (mLevel <= LogLevel.Fatal) {
                Write(LogLevel.Fatal, "", pFormat, pArgs);
            }
        }

        private void Print(LogLevel pLevel, String pTag, String pFormat, object[] pArgs) {
            if (mLevel <= pLevel) {
                Write(pLevel, pTag, pFormat, pArgs);
            }
        }

        public static void v(String pTag, String pFormat, params object[] pArgs) {
            sLog.Print(LogLevel.Verbose, pTag, pFormat, pArgs);
        }

        public static void d(String pTag, String pFormat, params object[] pArgs) {
            sLog.Print(LogLevel.Debug, pTag, pFormat, pArgs);
            AddToQueue(Format(pFormat, pArgs));
        }

        public static void w(String pTag, String pFormat, params object[] pArgs) {
            sLog.Print(LogLevel.Warn, pTag, pFormat, pArgs);
        }

        public static void e(String pTag, String pFormat, params object[] pArgs) {
            sLog.Print(LogLevel.Error, pTag, pFormat, pArgs);
        }

        public static void f(String pTag, String pFormat, params object[] pArgs) {
            sLog.Print(LogLevel.Fatal, pTag, pFormat, pArgs);
        }

        public static String Tag(Type pType) {
            return  pType.Name;
        }
    }
}
