// Stand-in for the RazorEngine library (Engine.Razor.RunCompile), which is not served here (no Razor engine for
// .NET Framework 4.8 was tried under Mono). It renders the field-value templates the callers use: plain text with @Model.Name or @(Model.Name)
// expressions, filled from the model's members (a dictionary such as an ExpandoObject, or an object's
// properties); @@ writes a literal @.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using RazorEngine.Templating;

namespace RazorEngine
{
    public static class Engine
    {
        private static readonly IRazorEngineService _razor = new RazorEngineService();

        public static IRazorEngineService Razor
        {
            get { return _razor; }
        }
    }
}

namespace RazorEngine.Templating
{
    public interface IRazorEngineService
    {
        string RunCompile(string templateSource, string name, Type modelType = null, object model = null);
    }

    public class RazorEngineService : IRazorEngineService
    {
        private static readonly Regex _expression = new Regex(@"@@|@\(\s*Model\.([A-Za-z_][A-Za-z0-9_]*)\s*\)|@Model\.([A-Za-z_][A-Za-z0-9_]*)", RegexOptions.Compiled);

        public string RunCompile(string templateSource, string name, Type modelType = null, object model = null)
        {
            return _expression.Replace(templateSource ?? string.Empty, match =>
            {
                if (match.Value == "@@")
                    return "@";

                var member = match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value;

                return Convert.ToString(ValueOf(model, member));
            });
        }

        private static object ValueOf(object model, string member)
        {
            if (model == null)
                throw new InvalidOperationException(string.Format("The template reads Model.{0} but no model was given.", member));

            if (model is IDictionary<string, object> dictionary)
            {
                if (!dictionary.TryGetValue(member, out var value))
                    throw new InvalidOperationException(string.Format("The model has no member '{0}'.", member));

                return value;
            }

            var property = model.GetType().GetProperty(member, BindingFlags.Public | BindingFlags.Instance);

            if (property == null)
                throw new InvalidOperationException(string.Format("The model has no member '{0}'.", member));

            return property.GetValue(model, null);
        }
    }
}
