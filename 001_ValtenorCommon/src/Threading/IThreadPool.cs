namespace Valtenor.Common.Threading
{
    using System;

    /// <summary>
    /// Creates worker threads.
    /// </summary>
    public interface IThreadPool
    {
        /// <summary>
        /// Creates a (not yet started) background thread that runs the body; the body gets its own
        /// <see cref="IThread"/> so it can watch the stop signal.
        /// </summary>
        /// <param name="body">The thread body.</param>
        /// <returns>The thread.</returns>
        IThread CreateThread(Action<IThread> body);
    }
}
