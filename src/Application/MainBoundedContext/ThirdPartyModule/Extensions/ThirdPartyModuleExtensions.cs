/*
 * Reads the first value of a named property from a directory SearchResult as a string, or returns
 * an empty string when that property has no values.
 */
namespace Application.MainBoundedContext.ThirdPartyModule.Extensions
{
    using System.DirectoryServices;

    public static class ThirdPartyModuleExtensions
    {
        public static string GetPropertyValue(this SearchResult sr, string propertyName)
        {
            var ret = string.Empty;
            if (sr.Properties[propertyName].Count > 0)
            {
                ret = sr.Properties[propertyName][0].ToString();
            }

            return ret;
        }
    }
}
