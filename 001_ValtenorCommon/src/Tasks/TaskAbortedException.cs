namespace Valtenor.Common.Tasks
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown by task code that notices <see cref="ITaskExecutionContext.ShouldAbort"/> deep inside its work,
    /// to unwind to the task runner, which treats it as an abortion rather than a failure.
    /// </summary>
    [Serializable]
    public class TaskAbortedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskAbortedException"/> class.
        /// </summary>
        public TaskAbortedException()
            : base("The task has been aborted.")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskAbortedException"/> class from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected TaskAbortedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
