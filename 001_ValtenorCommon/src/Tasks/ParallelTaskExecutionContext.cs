namespace Valtenor.Common.Tasks
{
    /// <summary>
    /// Wraps a context for use from parallel loop bodies: reports are passed on one at a time, and since the
    /// loop items finish out of order only a progress higher than the highest reported so far is passed on.
    /// </summary>
    public class ParallelTaskExecutionContext : ITaskExecutionContext
    {
        private readonly ITaskExecutionContext parent;
        private readonly object syncRoot = new object();
        private int highestProgress = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParallelTaskExecutionContext"/> class.
        /// </summary>
        /// <param name="parent">The context the reports go to.</param>
        public ParallelTaskExecutionContext(ITaskExecutionContext parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Gets a value indicating whether the task has been asked to abort (the parent's request).
        /// </summary>
        public bool ShouldAbort
        {
            get { return this.parent.ShouldAbort; }
        }

        /// <summary>
        /// Writes a message.
        /// </summary>
        /// <param name="format">The message format.</param>
        /// <param name="args">The format arguments.</param>
        public void Write(string format, params object[] args)
        {
            lock (this.syncRoot)
            {
                this.parent.Write(format, args);
            }
        }

        /// <summary>
        /// Reports a message at the given level.
        /// </summary>
        /// <param name="verbosityLevel">The level of the message.</param>
        /// <param name="format">The message format.</param>
        /// <param name="args">The format arguments.</param>
        public void ReportActivity(TaskReportVerbosityLevel verbosityLevel, string format, params object[] args)
        {
            lock (this.syncRoot)
            {
                this.parent.ReportActivity(verbosityLevel, format, args);
            }
        }

        /// <summary>
        /// Reports the progress if it is higher than any reported through this context so far.
        /// </summary>
        /// <param name="percentage">The progress percentage.</param>
        public void ReportProgress(int percentage)
        {
            lock (this.syncRoot)
            {
                if (percentage > this.highestProgress)
                {
                    this.highestProgress = percentage;
                    this.parent.ReportProgress(percentage);
                }
            }
        }

        /// <summary>
        /// Creates a context for nested parallel loops.
        /// </summary>
        /// <returns>The parallel context.</returns>
        public ITaskExecutionContext CreateParallelTaskExecutionContext()
        {
            return new ParallelTaskExecutionContext(this);
        }
    }
}
