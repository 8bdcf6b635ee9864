/*
 * Rounds decimal and double values to a number of places by a rounding type passed as an int; the
 * double form goes through decimal.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Extensions
{
    public static class NumericExtensions
    {
        /// <summary>
        /// The value rounded to the given decimal places in the way the RoundingType names.
        /// </summary>
        public static decimal ApplyRounding(this decimal value, int roundingType, int decimals = 2)
        {
            // With decimals 2 the factor is 100, so Ceiling of 1.231 gives 124/100 = 1.24 and
            // Floor of -1.231 gives -1.24.
            var factor = (decimal)Math.Pow(10, decimals);

            // Any other int, unknown values included, gets banker's rounding: 2.345 becomes 2.34
            // and 2.355 becomes 2.36.
            switch ((RoundingType)roundingType)
            {
                case RoundingType.AwayFromZero:
                    return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
                case RoundingType.Ceiling:
                    return Math.Ceiling(value * factor) / factor;
                case RoundingType.Floor:
                    return Math.Floor(value * factor) / factor;
                default:
                    return Math.Round(value, decimals, MidpointRounding.ToEven);
            }
        }

        public static double ApplyRounding(this double value, int roundingType, int decimals = 2)
        {
            // Doubles outside decimal's range, NaN included, throw OverflowException at this cast.
            return (double)((decimal)value).ApplyRounding(roundingType, decimals);
        }
    }
}
