// Stand-in for the host program's Bgp library: logging.
namespace Bgp
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Writes log messages through <see cref="Trace"/>
    /// </summary>
    public static class Logging
    {
        /// <summary>
        /// The severity of a message
        /// </summary>
        public enum LogLevel
        {
            /// <summary>
            /// Detail for developers
            /// </summary>
            Debug,

            /// <summary>
            /// A normal event
            /// </summary>
            Info,

            /// <summary>
            /// Something went wrong and was handled
            /// </summary>
            Warning,

            /// <summary>
            /// Something failed
            /// </summary>
            Error
        }

        /// <summary>
        /// Logs a debug message
        /// </summary>
        /// <param name="message">The message</param>
        public static void Debug(string message)
        {
            Write(LogLevel.Debug, message);
        }

        /// <summary>
        /// Logs an information message
        /// </summary>
        /// <param name="message">The message</param>
        public static void Info(string message)
        {
            Write(LogLevel.Info, message);
        }

        /// <summary>
        /// Logs a warning
        /// </summary>
        /// <param name="message">The message</param>
        public static void Warning(string message)
        {
            Write(LogLevel.Warning, message);
        }

        /// <summary>
        /// Logs an error
        /// </summary>
        /// <param name="message">The message</param>
        public static void Error(string message)
        {
            Write(LogLevel.Error, message);
        }

        /// <summary>
        /// Logs an exception with a message
        /// </summary>
        /// <param name="exception">The exception</param>
        /// <param name="message">The message</param>
        /// <param name="level">The severity</param>
        public static void LogException(Exception exception, string message, LogLevel level)
        {
            Write(level, message + " " + exception);
        }

        /// <summary>
        /// Writes a message with its severity
        /// </summary>
        /// <param name="level">The severity</param>
        /// <param name="message">The message</param>
        private static void Write(LogLevel level, string message)
        {
            Trace.WriteLine(message, level.ToString());
        }
    }
}
