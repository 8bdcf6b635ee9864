/*
 * Declares logging of info and error messages, with optional format arguments and an exception.
 */
using System;

namespace Infrastructure.Crosscutting.Framework.Logging
{
    public interface ILogger
    {
        void LogInfo(string message, params object[] args);

        void LogError(string message, params object[] args);

        void LogError(string message, Exception exception, params object[] args);
    }
}
