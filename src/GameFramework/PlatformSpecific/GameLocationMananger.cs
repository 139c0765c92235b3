/*
 * Default location provider with no real position source. GetPosition returns the shared
 * DefaultValue pair, every availability check reports true, and the setup, start and stop hooks do
 * nothing. Every member is virtual, so a platform subclass can replace any of them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tellera.GameFramework.FrameworkCalculators;
using Microsoft.Xna.Framework;

namespace Tellera.GameFramework.PlatformSpecific
{
    public class GameLocationMananger
    {
        public static Tuple<double, double> DefaultValue = new Tuple<double, double>(47.6097, -122.3331);
        protected static CancellationTokenSource Cancel = new CancellationTokenSource();
        protected const double DesiredAccuracy = 50; //in meters;

        public const byte MovementThresholdInMeters    = 10;
        public const int TimeoutTime                   = 1000000;

        /// <summary>
        /// Contains no await, so the task completes at once with DefaultValue. Reassigning that
        /// static field changes the result for every instance.
        /// </summary>
        public virtual async Task<Tuple<double, double>> GetPosition()
        {
            return DefaultValue;
        }

        public virtual void SetupLocationServices() { }

        public virtual void StartLocation() { }

        public virtual void StopLocation() { }

        public virtual bool IsNetworkAvailable()
        {
            return true;
        }

        public virtual bool IsGpsAvailable()
        {
            return true;
        }

        public virtual bool IsLocationAvailable() { return true; }
    }
}
