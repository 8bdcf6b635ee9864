using System;
using System.Text;

namespace Infrastructure.Crosscutting.Framework.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The messages of the exception and of all its inner exceptions, one a line.
        /// </summary>
        public static string GetFullMessage(this Exception exception)
        {
            var builder = new StringBuilder();

            for (var current = exception; current != null; current = current.InnerException)
                builder.AppendLine(current.Message);

            return builder.ToString().TrimEnd();
        }
    }
}
