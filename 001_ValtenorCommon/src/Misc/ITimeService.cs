namespace Valtenor.Common.Misc
{
    using System;

    /// <summary>
    /// The clock and waiting, so that code depending on time can be given another implementation.
    /// </summary>
    public interface ITimeService
    {
        /// <summary>
        /// Gets the current local time.
        /// </summary>
        DateTime CurrentTime { get; }

        /// <summary>
        /// Blocks the calling thread for the given time.
        /// </summary>
        /// <param name="duration">How long to wait.</param>
        void Wait(TimeSpan duration);
    }
}
