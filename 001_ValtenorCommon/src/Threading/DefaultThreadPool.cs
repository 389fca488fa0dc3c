namespace Valtenor.Common.Threading
{
    using System;
    using System.Collections.Generic;
    using log4net;

    /// <summary>
    /// <see cref="IThreadPool"/> that makes background threads and, when disposed, signals all of them that
    /// are still running to stop.
    /// </summary>
    public class DefaultThreadPool : IThreadPool, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DefaultThreadPool));
        private readonly List<ManagedThread> threads = new List<ManagedThread>();

        /// <inheritdoc/>
        public IThread CreateThread(Action<IThread> body)
        {
            ManagedThread thread = new ManagedThread(body);
            lock (this.threads)
            {
                // Threads that have ended are dropped from the list as new ones come.
                this.threads.RemoveAll(t => !t.IsAlive && t.ThreadStopSignal.WaitOne(0));
                this.threads.Add(thread);
            }

            return thread;
        }

        /// <summary>
        /// Signals all threads to stop.
        /// </summary>
        public void Dispose()
        {
            lock (this.threads)
            {
                log.InfoFormat("Signalling {0} threads to stop.", this.threads.Count);
                foreach (ManagedThread thread in this.threads)
                {
                    thread.Dispose();
                }

                this.threads.Clear();
            }
        }
    }
}
