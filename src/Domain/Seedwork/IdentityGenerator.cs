/*
 * Makes Guids that are random except for their last six bytes, which hold the current UTC time in
 * milliseconds, so a later value compares higher there byte by byte.
 */
using System;

namespace Domain.Seedwork
{
    public static class IdentityGenerator
    {
        public static Guid NewSequentialGuid()
        {
            var guidBytes = Guid.NewGuid().ToByteArray();
            var timestamp = BitConverter.GetBytes(DateTime.UtcNow.Ticks / 10000L);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(timestamp);

            // Bytes 2 to 7 of the reversed, big-endian count are its lowest 48 bits, written most
            // significant first.
            Buffer.BlockCopy(timestamp, 2, guidBytes, 10, 6);

            return new Guid(guidBytes);
        }
    }
}
