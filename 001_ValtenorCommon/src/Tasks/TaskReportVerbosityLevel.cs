namespace Valtenor.Common.Tasks
{
    /// <summary>
    /// Verbosity level of a task report message. A message is shown when its level is not above the
    /// level the context is set to.
    /// </summary>
    public enum TaskReportVerbosityLevel
    {
        /// <summary>
        /// Nothing is reported.
        /// </summary>
        None,

        /// <summary>
        /// Errors only.
        /// </summary>
        Error,

        /// <summary>
        /// Only the most important messages.
        /// </summary>
        Quiet,

        /// <summary>
        /// The usual messages.
        /// </summary>
        Normal,

        /// <summary>
        /// More detailed messages.
        /// </summary>
        Verbose1,

        /// <summary>
        /// The most detailed messages.
        /// </summary>
        Verbose2,

        /// <summary>
        /// Debugging messages.
        /// </summary>
        Debug,
    }
}
