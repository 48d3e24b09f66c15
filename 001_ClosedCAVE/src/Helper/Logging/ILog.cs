/*
 * Declares a leveled logger with five format-string methods, one per severity from verbose to
 * fatal, and a Level property. LogLevel values rise with severity, and None sits far above the
 * rest.
 */
using ClosedCAVE.Exceptions;

namespace ClosedCAVE.Helper.Logging {
    public enum LogLevel {
        Verbose = 12,
        Debug = 13,
        Warn = 14,
        Error = 15,
        Fatal = 16,
        None = 100
    }

    public interface ILog {
        void v(string pFormat, params object[] pArgs);
        void d(string pFormat, params object[] pArgs);
        void w(string pFormat, params object[] pArgs);
        void e(string pFormat, params object[] pArgs);
        void f(string pFormat, params object[] pArgs);
        LogLevel Level { get; set; }
    }
}
