/*
 * Treats two survey entries as equal when their descriptions match after trimming and ignoring
 * case. A null description counts as empty.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    /// <summary>
    /// Two survey questions are the same when their wording is.
    /// </summary>
    public class SurveyEntryDTOEqualityComparer : IEqualityComparer<SurveyEntryDTO>
    {
        public bool Equals(SurveyEntryDTO x, SurveyEntryDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            // Example: " Next Visit " and "next visit" are equal, and a null description equals ""
            // or "   ".
            return string.Equals((x.Description ?? string.Empty).Trim(), (y.Description ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(SurveyEntryDTO obj)
        {
            // Hashes the same trimmed, upper-cased text, so entries that Equals accepts share a
            // hash.
            return obj == null ? 0 : (obj.Description ?? string.Empty).Trim().ToUpperInvariant().GetHashCode();
        }
    }
}
