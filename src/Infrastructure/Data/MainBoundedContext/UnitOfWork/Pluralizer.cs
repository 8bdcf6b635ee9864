/*
 * Turns an entity's class name into the English plural that its table is named by. Null or empty
 * comes back unchanged.
 */
using System;

namespace Infrastructure.Data.MainBoundedContext.UnitOfWork
{
    /// <summary>
    /// English plural of an entity's name, for its table.
    /// </summary>
    public static class Pluralizer
    {
        public static string Pluralize(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;

            // A name already ending in ies, such as Policies, is left as it is.
            if (name.EndsWith("ies", StringComparison.Ordinal))
                return name;

            // A consonant before a final y takes ies: Category gives Categories, but Survey gives
            // Surveys.
            if (name.EndsWith("y", StringComparison.Ordinal) && name.Length > 1 && "aeiou".IndexOf(name[name.Length - 2]) < 0)
                return name.Substring(0, name.Length - 1) + "ies";

            // Batch gives Batches, and Status gives Statuses.
            if (name.EndsWith("s", StringComparison.Ordinal) || name.EndsWith("x", StringComparison.Ordinal) || name.EndsWith("ch", StringComparison.Ordinal) || name.EndsWith("sh", StringComparison.Ordinal))
                return name + "es";

            return name + "s";
        }
    }
}
