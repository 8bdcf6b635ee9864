/*
 * Treats two message group targets as equal when their TargetIdentifier strings match, ignoring
 * case and ignoring Id and group. A HashSet or Distinct built with it therefore keeps one target
 * per identifier.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    /// <summary>
    /// Two targets are the same when they name the same identifier.
    /// </summary>
    public class MessageGroupTargetDTOEqualityComparer : IEqualityComparer<MessageGroupTargetDTO>
    {
        public bool Equals(MessageGroupTargetDTO x, MessageGroupTargetDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            // Ordinal ignore-case comparison: "AB12" and "ab12" are equal, and two null
            // identifiers are equal too.
            return string.Equals(x.TargetIdentifier, y.TargetIdentifier, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(MessageGroupTargetDTO obj)
        {
            // Upper-casing before hashing keeps the hash in step with the case-blind Equals. A
            // null identifier hashes to 0.
            return obj == null || obj.TargetIdentifier == null ? 0 : obj.TargetIdentifier.ToUpperInvariant().GetHashCode();
        }
    }
}
