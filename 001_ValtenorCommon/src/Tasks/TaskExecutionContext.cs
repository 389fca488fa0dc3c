namespace Valtenor.Common.Tasks
{
    using System;
    using System.Globalization;
    using log4net;
    using Valtenor.Common.Events;

    /// <summary>
    /// Runs tasks and carries their reports: messages at or below the chosen verbosity level and progress
    /// are logged and raised as events; <see cref="Abort"/> asks the running task to stop.
    /// The members may be called from any thread.
    /// </summary>
    public class TaskExecutionContext : ITaskExecutionContext
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TaskExecutionContext));
        private readonly TaskReportVerbosityLevel verbosityLevel;
        private volatile bool abortRequested;
        private int progress;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskExecutionContext"/> class.
        /// </summary>
        /// <param name="verbosityLevel">The most detailed level of messages that are reported.</param>
        public TaskExecutionContext(TaskReportVerbosityLevel verbosityLevel)
        {
            this.verbosityLevel = verbosityLevel;
        }

        /// <summary>
        /// Occurs when a message is reported (Value1 is its level, Value2 the text).
        /// </summary>
        public event EventHandler<EventArgs<TaskReportVerbosityLevel, string>> ActivityReported;

        /// <summary>
        /// Occurs when the progress changes (Value is the percentage).
        /// </summary>
        public event EventHandler<EventArgs<int>> ProgressReported;

        /// <summary>
        /// Gets the last reported progress (0 to 100).
        /// </summary>
        public int Progress
        {
            get { return this.progress; }
        }

        /// <summary>
        /// Gets a value indicating whether the task has been asked to abort.
        /// </summary>
        public bool ShouldAbort
        {
            get { return this.abortRequested; }
        }

        /// <summary>
        /// Asks the running task to abort; the task sees it through <see cref="ShouldAbort"/>.
        /// </summary>
        public void Abort()
        {
            log.Info("Abort requested.");
            this.abortRequested = true;
        }

        /// <summary>
        /// Runs the task and calls its AfterSuccess, AfterAbortion or AfterFailure method.
        /// A task that throws <see cref="TaskAbortedException"/> or returns after an abort request counts as
        /// aborted; any other exception is passed on after AfterFailure.
        /// </summary>
        /// <param name="task">The task to run.</param>
        /// <param name="runningInsideScript">Whether the task runs as part of a script.</param>
        /// <returns><c>true</c> if the task finished; <c>false</c> if it was aborted.</returns>
        public bool RunTask(ITask task, bool runningInsideScript)
        {
            log.DebugFormat(CultureInfo.InvariantCulture, "Running task '{0}'.", task.Title);
            try
            {
                task.ExecuteTask(this);
            }
            catch (TaskAbortedException)
            {
                task.AfterAbortion(this);
                return false;
            }
            catch (Exception ex)
            {
                log.Error(string.Format(CultureInfo.InvariantCulture, "Task '{0}' failed.", task.Title), ex);
                task.AfterFailure(this);
                throw;
            }

            if (this.ShouldAbort)
            {
                task.AfterAbortion(this);
                return false;
            }

            task.AfterSuccess(this, runningInsideScript);
            return true;
        }

        /// <summary>
        /// Writes a message at <see cref="TaskReportVerbosityLevel.Normal"/> level.
        /// </summary>
        /// <param name="format">The message format.</param>
        /// <param name="args">The format arguments.</param>
        public void Write(string format, params object[] args)
        {
            this.ReportActivity(TaskReportVerbosityLevel.Normal, format, args);
        }

        /// <summary>
        /// Reports a message if its level is not more detailed than the context's level.
        /// </summary>
        /// <param name="verbosityLevel">The level of the message.</param>
        /// <param name="format">The message format.</param>
        /// <param name="args">The format arguments.</param>
        public void ReportActivity(TaskReportVerbosityLevel verbosityLevel, string format, params object[] args)
        {
            if (verbosityLevel == TaskReportVerbosityLevel.None || verbosityLevel > this.verbosityLevel)
            {
                return;
            }

            string message = (args == null || args.Length == 0)
                ? format
                : string.Format(CultureInfo.InvariantCulture, format, args);

            if (verbosityLevel == TaskReportVerbosityLevel.Error)
            {
                log.Error(message);
            }
            else
            {
                log.Info(message);
            }

            EventHandler<EventArgs<TaskReportVerbosityLevel, string>> handler = this.ActivityReported;
            if (handler != null)
            {
                handler(this, new EventArgs<TaskReportVerbosityLevel, string>(verbosityLevel, message));
            }
        }

        /// <summary>
        /// Reports the progress; values outside 0 to 100 are clamped.
        /// </summary>
        /// <param name="percentage">The progress percentage.</param>
        public void ReportProgress(int percentage)
        {
            int clamped = Math.Max(0, Math.Min(100, percentage));
            this.progress = clamped;

            EventHandler<EventArgs<int>> handler = this.ProgressReported;
            if (handler != null)
            {
                handler(this, new EventArgs<int>(clamped));
            }
        }

        /// <summary>
        /// Creates a context for parallel loops: it serializes the reports into this context and shares its
        /// abort request.
        /// </summary>
        /// <returns>The parallel context.</returns>
        public ITaskExecutionContext CreateParallelTaskExecutionContext()
        {
            return new ParallelTaskExecutionContext(this);
        }
    }
}
