/*
 * Turns an enum value into a byte; values outside 0 to 255 throw OverflowException.
 */
using System;

namespace Infrastructure.Crosscutting.Framework.Extensions
{
    public static class EnumExtensions
    {
        public static byte ToByte(this Enum value)
        {
            return Convert.ToByte(value);
        }
    }
}
