namespace Valtenor.Common.Tasks
{
    /// <summary>
    /// A unit of work run through an <see cref="ITaskExecutionContext"/>.
    /// </summary>
    public interface ITask
    {
        /// <summary>
        /// Gets how long the task is expected to run.
        /// </summary>
        TaskType TaskType { get; }

        /// <summary>
        /// Gets the title shown to the user.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Tells whether the task needs input from the user before it can run.
        /// </summary>
        /// <returns><c>true</c> if the task needs user input.</returns>
        bool RequiresUserInput();

        /// <summary>
        /// Does the task's work.
        /// </summary>
        /// <param name="context">The execution context.</param>
        void ExecuteTask(ITaskExecutionContext context);

        /// <summary>
        /// Called after the task has finished successfully.
        /// </summary>
        /// <param name="context">The execution context.</param>
        /// <param name="runningInsideScript">Whether the task ran as part of a script.</param>
        void AfterSuccess(ITaskExecutionContext context, bool runningInsideScript);

        /// <summary>
        /// Called after the task has failed with an exception.
        /// </summary>
        /// <param name="context">The execution context.</param>
        void AfterFailure(ITaskExecutionContext context);

        /// <summary>
        /// Called after the task has been aborted.
        /// </summary>
        /// <param name="context">The execution context.</param>
        void AfterAbortion(ITaskExecutionContext context);
    }
}
