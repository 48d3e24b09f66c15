using System;

namespace ClosedCAVE.Helper.Logging {
    /// <summary>
    /// Factory class for creating Logger instances.
    /// </summary>
    public class LogFactory {
        /// <summary>
        /// Creates a new Logger instance.
        /// </summary>
        /// <param name="pLogTag">Used to identify Log messages.</param>
        /// <returns>ILogger instance.</returns>
        public static ILog GetLogger(String pLogTag) {
            // The first logger created truncates log.txt through the Log constructor; each writes
            // to the console at the Debug level.
            return new TextWriterLogger(pLogTag, Console.Out, sLevel);
        }

        /// <summary>
        /// A null type falls back to the tag "Logger".
        /// </summary>
        public static ILog GetLogger(Type pType) {
            String tag;
            if (pType != null) {
                tag = pType.Name;
            } else {
                tag = "Logger";
            }
            return GetLogger(tag);
        }

        private static LogLevel sLevel = LogLevel.Debug;
    }
}
