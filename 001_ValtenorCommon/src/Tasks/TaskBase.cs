namespace Valtenor.Common.Tasks
{
    /// <summary>
    /// Base class for tasks: the work goes into <see cref="ExecuteTask"/>; the After* methods report
    /// the outcome and can be overridden.
    /// </summary>
    public abstract class TaskBase : ITask
    {
        /// <summary>
        /// Gets how long the task is expected to run.
        /// </summary>
        public abstract TaskType TaskType { get; }

        /// <summary>
        /// Gets the title shown to the user.
        /// </summary>
        public abstract string Title { get; }

        /// <summary>
        /// Tells whether the task needs input from the user before it can run.
        /// </summary>
        /// <returns><c>true</c> if the task needs user input.</returns>
        public abstract bool RequiresUserInput();

        /// <summary>
        /// Does the task's work.
        /// </summary>
        /// <param name="context">The execution context.</param>
        public abstract void ExecuteTask(ITaskExecutionContext context);

        /// <summary>
        /// Reports that the task is done.
        /// </summary>
        /// <param name="context">The execution context.</param>
        /// <param name="runningInsideScript">Whether the task ran as part of a script.</param>
        public virtual void AfterSuccess(ITaskExecutionContext context, bool runningInsideScript)
        {
            context.ReportActivity(TaskReportVerbosityLevel.Normal, "{0}: DONE", this.Title);
        }

        /// <summary>
        /// Reports that the task has failed.
        /// </summary>
        /// <param name="context">The execution context.</param>
        public virtual void AfterFailure(ITaskExecutionContext context)
        {
            context.ReportActivity(TaskReportVerbosityLevel.Error, "{0}: FAILED", this.Title);
        }

        /// <summary>
        /// Reports that the task has been aborted.
        /// </summary>
        /// <param name="context">The execution context.</param>
        public virtual void AfterAbortion(ITaskExecutionContext context)
        {
            context.ReportActivity(TaskReportVerbosityLevel.Quiet, "{0}: ABORTED", this.Title);
        }
    }
}
