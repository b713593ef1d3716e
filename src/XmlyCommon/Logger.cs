/*
 * Writes log lines to standard error. Each level method passes its level name to one shared
 * formatter, which stamps the local time and prefixes "module.method".
 */
using System;

namespace Evritra.Voice.XmlyCommon
{
    public class Logger
    {
        /// <summary>
        /// The class has no other fields, so this instance only serves as a shared access point.
        /// </summary>
        private static readonly Logger _sInstance = new Logger();
        public static Logger Instance { get { return _sInstance; } }

        public void Info(string module, string method, string format, params object[] args)
        {
            Write("INFO", module, method, format, args);
        }

        public void Warn(string module, string method, string format, params object[] args)
        {
            Write("WARN", module, method, format, args);
        }

        public void Error(string module, string method, string format, params object[] args)
        {
            Write("ERROR", module, method, format, args);
        }

        public void Debug(string module, string method, string format, params object[] args)
        {
            Write("DEBUG", module, method, format, args);
        }

        private void Write(string level, string module, string method, string format, object[] args)
        {
            // string.Format runs only when arguments are given, so a message with no arguments is
            // printed as written, braces included. When arguments are given, a brace mismatch
            // makes string.Format throw.
            string message = args != null && args.Length > 0 ? string.Format(format, args) : format;
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}.{3}: {4}", DateTime.Now, level, module, method, message);
        }
    }
}
