using Valtenor.Common.Tasks;

namespace Karta
{
/// <summary>
/// Base class that centralizes common behavior of Karta-related tasks.
/// </summary>
public abstract class KartaTaskBase : TaskBase
 {
/// <summary>
/// Reports "DONE" only outside scripts, so that a script can report completion itself without a
/// duplicate message.
/// </summary>
public override void AfterSuccess(ITaskExecutionContext context, bool runningInsideScript)
 {
// if we are running inside script, then we'll allow script itself to report "done"
if (!runningInsideScript)
 {
context.ReportActivity(TaskReportVerbosityLevel.Normal, "DONE");
}
}

/// <summary>
/// Failure reports nothing here; the failure is left for other code to report.
/// </summary>
public override void AfterFailure(ITaskExecutionContext context)
 {
}

/// <summary>
/// Quiet verbosity makes the abort show even when the report level is low.
/// </summary>
public override void AfterAbortion(ITaskExecutionContext context)
 {
context.ReportActivity(TaskReportVerbosityLevel.Quiet, "ABORTED");
}
}

}
