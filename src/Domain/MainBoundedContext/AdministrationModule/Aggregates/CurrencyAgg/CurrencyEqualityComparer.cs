using System;
using System.Collections.Generic;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.CurrencyAgg
{
    /// <summary>
    /// Two currencies are the same currency when they have the same ISO number and ISO code.
    /// </summary>
    public class CurrencyEqualityComparer : IEqualityComparer<Currency>
    {
        public bool Equals(Currency x, Currency y)
        {
            if (ReferenceEquals(x, y)) return true;

            if (x == null || y == null) return false;

            return x.ISONumber == y.ISONumber && string.Equals(x.ISOCode, y.ISOCode, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(Currency obj)
        {
            return obj.ISONumber;
        }
    }
}
