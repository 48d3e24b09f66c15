/*
 * Logger that writes one formatted line per message to a given text writer, labeled by level and
 * by tag.
 */
using System;
using System.IO;

namespace ClosedCAVE.Helper.Logging {
    public class TextWriterLogger : Log {
        String mLogTag;
        String mLogFormat;
        TextWriter mOut;

        public TextWriterLogger(String pLogTag, TextWriter pOut, LogLevel pLevel) : base(pLevel) {
            mLogTag = pLogTag;
            // The level label is left-aligned in 9 columns, so a Debug line from tag Foo reads
            // "[DEBUG]   Foo - msg".
            mLogFormat = "{0, -9} {1} - {2}";
            mOut = pOut;
        }

        protected override void Write(LogLevel pLevel, String pTag, String pFormat, params object[] pArgs) {
            String msg = Format(pFormat, pArgs);
            // Instance calls pass an empty tag and fall back to the tag given at construction.
            if (String.IsNullOrEmpty(pTag)) {
                pTag = mLogTag;
            }
            mOut.WriteLine(mLogFormat, pLevel.GetLabel(), pTag, msg);
        }
    }

    public static class LogLevels {
        public static String GetLabel(this LogLevel pLevel) {
            switch (pLevel) {
                case (LogLevel.Verbose):
                    return "[VERBOSE]";
                case (LogLevel.Debug):
                    return "[DEBUG]";
                case (LogLevel.Warn):
                    return "[WARN]";
                case (LogLevel.Error):
                    return "[ERROR]";
                case (LogLevel.Fatal):
                    return "[FATAL]";
                // Values outside the five named levels print as LOG.
                default:
                    return "LOG";
            }
        }
    }
}
