namespace Infrastructure.Crosscutting.Framework.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Whether the text holds the value, compared as the comparison says.
        /// </summary>
        public static bool Contains(this string text, string value, System.StringComparison comparison)
        {
            return text.IndexOf(value, comparison) >= 0;
        }

        /// <summary>
        /// The text with the wildcard and bracket characters of a PATINDEX/LIKE pattern escaped, so
        /// it matches literally.
        /// </summary>
        public static string SanitizePatIndexInput(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            return text.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
        }

        /// <summary>
        /// Parses a date written day first (dd/MM/yyyy), ISO (yyyy-MM-dd) or with a time, as imported files hold them.
        /// </summary>
        public static bool DateTimeTryParseExact(this string text, out System.DateTime value)
        {
            var formats = new[] { "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yyyy HH:mm:ss", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "dd-MM-yyyy", "dd-MMM-yyyy" };

            return System.DateTime.TryParseExact((text ?? string.Empty).Trim(), formats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out value);
        }

        /// <summary>
        /// Whether the text parses as a JSON object or array.
        /// </summary>
        public static bool IsJsonString(this string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return false;

            try
            {
                var token = Newtonsoft.Json.Linq.JToken.Parse(text);

                return token.Type == Newtonsoft.Json.Linq.JTokenType.Object || token.Type == Newtonsoft.Json.Linq.JTokenType.Array;
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return false;
            }
        }

        /// <summary>
        /// The text cut to at most the given length (empty for null).
        /// </summary>
        public static string Limit(this string text, int length)
        {
            if (text == null)
                return string.Empty;

            return text.Length > length ? text.Substring(0, length) : text;
        }
    }
}
