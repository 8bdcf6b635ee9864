/*
 * Formats each message with its arguments, prefixes a timestamp and level, and writes the line to
 * Trace or to standard error.
 */
using System;
using System.Diagnostics;

namespace Infrastructure.Crosscutting.Framework.Logging
{
    /// <summary>
    /// Writes to the trace listeners of the configuration file (standard error when there are none).
    /// </summary>
    public class Logger : ILogger
    {
        public void LogInfo(string message, params object[] args)
        {
            Write("INFO", Format(message, args));
        }

        public void LogError(string message, params object[] args)
        {
            Write("ERROR", Format(message, args));
        }

        public void LogError(string message, Exception exception, params object[] args)
        {
            Write("ERROR", Format(message, args) + Environment.NewLine + exception);
        }

        private static string Format(string message, object[] args)
        {
            // With no arguments the message is used as is, so stray braces don't throw
            // FormatException; with arguments, unmatched braces do throw.
            return args != null && args.Length > 0 ? string.Format(message, args) : message;
        }

        private static void Write(string level, string text)
        {
            var line = string.Format("{0:u} {1} {2}", DateTime.Now, level, text);

            // The listener collection usually holds the default listener, so a count above one
            // means another listener has been added; otherwise the line goes to standard error.
            if (Trace.Listeners.Count > 1)
                Trace.WriteLine(line);
            else
                Console.Error.WriteLine(line);
        }
    }
}
