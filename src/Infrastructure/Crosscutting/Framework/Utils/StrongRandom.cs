using System;
using System.Security.Cryptography;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// Random numbers from the cryptographic generator.
    /// </summary>
    public static class StrongRandom
    {
        private static readonly RNGCryptoServiceProvider _generator = new RNGCryptoServiceProvider();

        /// <summary>
        /// A number from minValue (inclusive) to maxValue (exclusive).
        /// </summary>
        public static int Next(int minValue, int maxValue)
        {
            var bytes = new byte[4];

            lock (_generator)
                _generator.GetBytes(bytes);

            return minValue + (int)(BitConverter.ToUInt32(bytes, 0) % (uint)(maxValue - minValue));
        }
    }
}
