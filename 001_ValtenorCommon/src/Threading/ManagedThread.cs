namespace Valtenor.Common.Threading
{
    using System;
    using System.Threading;

    /// <summary>
    /// <see cref="IThread"/> over a background <see cref="Thread"/>.
    /// </summary>
    public class ManagedThread : IThread, IDisposable
    {
        private readonly Thread thread;
        private readonly ManualResetEvent stopSignal = new ManualResetEvent(false);

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedThread"/> class.
        /// </summary>
        /// <param name="body">The thread body; it gets this thread.</param>
        public ManagedThread(Action<IThread> body)
        {
            this.thread = new Thread(() => body(this)) { IsBackground = true };
        }

        /// <inheritdoc/>
        public string Name
        {
            set { this.thread.Name = value; }
        }

        /// <inheritdoc/>
        public int ManagedThreadId
        {
            get { return this.thread.ManagedThreadId; }
        }

        /// <inheritdoc/>
        public WaitHandle ThreadStopSignal
        {
            get { return this.stopSignal; }
        }

        /// <summary>
        /// Gets a value indicating whether the thread has started and not yet ended.
        /// </summary>
        public bool IsAlive
        {
            get { return this.thread.IsAlive; }
        }

        /// <inheritdoc/>
        public void Start()
        {
            this.thread.Start();
        }

        /// <inheritdoc/>
        public void SignalToStop()
        {
            this.stopSignal.Set();
        }

        /// <summary>
        /// Signals the thread to stop and releases the stop signal once the thread has ended.
        /// </summary>
        public void Dispose()
        {
            this.SignalToStop();
            if (!this.thread.IsAlive)
            {
                this.stopSignal.Close();
            }
        }
    }
}
