namespace Valtenor.Common.Tasks
{
    /// <summary>
    /// Context in which a task runs: the task writes messages and progress to it and polls it to learn
    /// whether it has been asked to abort.
    /// </summary>
    public interface ITaskExecutionContext
    {
        /// <summary>
        /// Gets a value indicating whether the task has been asked to abort.
        /// </summary>
        bool ShouldAbort { get; }

        /// <summary>
        /// Writes a message (at <see cref="TaskReportVerbosityLevel.Normal"/> level).
        /// </summary>
        /// <param name="format">The message format.</param>
        /// <param name="args">The format arguments.</param>
        void Write(string format, params object[] args);

        /// <summary>
        /// Reports an activity message at the given verbosity level.
        /// </summary>
        /// <param name="verbosityLevel">The verbosity level of the message.</param>
        /// <param name="format">The message format.</param>
        /// <param name="args">The format arguments.</param>
        void ReportActivity(TaskReportVerbosityLevel verbosityLevel, string format, params object[] args);

        /// <summary>
        /// Reports the progress of the task.
        /// </summary>
        /// <param name="percentage">The progress, 0 to 100.</param>
        void ReportProgress(int percentage);

        /// <summary>
        /// Creates a context that can be used from several threads at once (for parallel loops);
        /// it shares the abort signal and the output of this one.
        /// </summary>
        /// <returns>The thread-safe context.</returns>
        ITaskExecutionContext CreateParallelTaskExecutionContext();
    }
}
