/*
 * Holds a display text together with a value, both as strings.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public class EnumBindingWrapper
    {
        public string Description { get; set; }

        public string Value { get; set; }
    }
}
