/*
 * Turns a latitude and longitude into a non-negative long seed. Each coordinate is scaled to
 * thousandths and truncated, then mixed: its low 16 bits are multiplied by a constant and its high
 * bits are added. The latitude result is shifted left 16 bits and added to the longitude result.
 */
using Tellera.GameFramework.FrameworkCalculators;
using System;

namespace Tellera.TelleraCore.TelleraGenerators
{
    public static class SeedGenerator
    {
        private const int SeedLength = 1000;

        public static long GenerateSeed(double latitude, double longitude)
        {
            // Scaling by 1000 keeps three decimal places, so 12.3456 becomes 12345 after
            // truncation.
            latitude *= SeedLength;
            longitude *= SeedLength;

            var latInt = Convert.ToInt32(Math.Truncate(latitude));
            var longInt = Convert.ToInt32(Math.Truncate(longitude));

            latInt = Math.Abs(36969 * (latInt & 65535) + (latInt >> 16));
            longInt = Math.Abs(18000 * (longInt & 65535) + (longInt >> 16));
            
            // The packing is done in int arithmetic and only then widened to long, so the seed
            // never reaches 2^31.
            var seed = Math.Abs((latInt << 16) + longInt);

            if (seed < 0)
            {
                seed *= -1;
            }

            return seed;
        }
    }
}
