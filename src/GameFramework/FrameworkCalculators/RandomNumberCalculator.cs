/*
 * Static helpers that draw random ints, floats, doubles, bools and list entries from one
 * System.Random shared by every method; whichever method runs first creates it if it is still
 * null.
 */
using System;

namespace Tellera.GameFramework.FrameworkCalculators
{
    internal class RandomNumberCalculator
    {
        private static Random _rand;

        public static T RandomEntryFromList<T>(System.Collections.Generic.List<T> list)
        {
            // An empty list gives RandomNext(0), which returns 0, so list[0] throws
            // ArgumentOutOfRangeException.
            return list[RandomNext(list.Count)];
        }

        public static bool RandomBool()
        {
            if (_rand == null)
                _rand = new Random();
            return _rand.NextDouble() > 0.5;
        }

        public static int RandomNext(int maxValue)
        {
            // The bound stays exclusive, as with Random.Next: RandomNext(3) returns 0, 1 or 2,
            // while 0 returns 0 without drawing.
            return maxValue == 0 ? 0 : RandomNext(0, maxValue);
        }

        public static int RandomNext(int minValue, int maxValue)
        {
            if (_rand == null)
                _rand = new Random();
            return _rand.Next(minValue, maxValue);
        }


        public static float RandomNext(float maxValue)
        {
            return RandomNext(0, maxValue);
        }

        public static float RandomNext(float minValue, float maxValue)
        {
            if (_rand == null)
                _rand = new Random();
            // Works in hundredths, and the upper bound gets +1 so the maximum is included:
            // RandomNext(0f, 1.5f) draws Next(0, 151) and returns 0.00 to 1.50 in steps of 0.01.
            minValue *= 100;
            maxValue *= 100;
            return _rand.Next((int) minValue, (int) maxValue + 1)/100f;
        }

        public static double RandomNext(double minValue, double maxValue)
        {
            if (_rand == null)
                _rand = new Random();
            minValue *= 100;
            maxValue *= 100;
            return _rand.Next((int) minValue, (int) maxValue + 1)/100f;
        }
    }
}
