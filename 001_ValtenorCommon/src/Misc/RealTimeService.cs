namespace Valtenor.Common.Misc
{
    using System;
    using System.Threading;

    /// <summary>
    /// <see cref="ITimeService"/> over the system clock.
    /// </summary>
    public class RealTimeService : ITimeService
    {
        /// <inheritdoc/>
        public DateTime CurrentTime
        {
            get { return DateTime.Now; }
        }

        /// <inheritdoc/>
        public void Wait(TimeSpan duration)
        {
            Thread.Sleep(duration);
        }
    }
}
