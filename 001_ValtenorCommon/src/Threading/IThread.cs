namespace Valtenor.Common.Threading
{
    using System.Threading;

    /// <summary>
    /// A worker thread that can be asked to stop: its body waits on <see cref="ThreadStopSignal"/>.
    /// </summary>
    public interface IThread
    {
        /// <summary>
        /// Sets the thread name (before <see cref="Start"/>).
        /// </summary>
        string Name { set; }

        /// <summary>
        /// Gets the managed thread id.
        /// </summary>
        int ManagedThreadId { get; }

        /// <summary>
        /// Gets the handle that is set when the thread is asked to stop.
        /// </summary>
        WaitHandle ThreadStopSignal { get; }

        /// <summary>
        /// Starts the thread.
        /// </summary>
        void Start();

        /// <summary>
        /// Asks the thread to stop by setting <see cref="ThreadStopSignal"/>; does not wait for it.
        /// </summary>
        void SignalToStop();
    }
}
