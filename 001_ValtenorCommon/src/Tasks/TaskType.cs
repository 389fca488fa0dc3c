namespace Valtenor.Common.Tasks
{
    /// <summary>
    /// How long a task is expected to run; the host uses it to decide how to present the task.
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// Finishes at once; no progress display is needed.
        /// </summary>
        InstantTask,

        /// <summary>
        /// Takes a while; progress is shown.
        /// </summary>
        TimeConsuming,

        /// <summary>
        /// Runs for a long time (minutes or more) and can be aborted by the user.
        /// </summary>
        LongLastingProcess,
    }
}
