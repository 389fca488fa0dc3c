/*
 * Runs a ten-step CountingTask in a TaskExecutionContext whose progress handler aborts at 30
 * percent. It checks that the task loop, the progress events and the activity messages all stop
 * after step three. The context then adds an abort message built from the task title.
 */
using System.Collections.Generic;
using Valtenor.Common.Tasks;
using Xunit;

namespace Tests.ValtenorCommon {
    public class TaskTests {
        private class CountingTask : TaskBase {
            public int StepsDone;

            public override TaskType TaskType => TaskType.LongLastingProcess;

            public override string Title => "Counting";

            public override bool RequiresUserInput() => false;

            public override void ExecuteTask(ITaskExecutionContext context) {
                // ShouldAbort is checked before each step. An abort raised during step 3's
                // progress report therefore ends the loop before step 4.
                for (int step = 1; step <= 10 && !context.ShouldAbort; step++) {
                    StepsDone = step;
                    context.Write("step {0}", step);
                    // Steps 1 to 10 report 10 to 100.
                    context.ReportProgress(step * 10);
                }
            }
        }

        [Fact]
        public void TaskReportsProgressAndStopsWhenAborted() {
            var context = new TaskExecutionContext(TaskReportVerbosityLevel.Normal);
            var progress = new List<int>();
            var messages = new List<string>();
            context.ProgressReported += (s, e) => {
                progress.Add(e.Value);
                // Abort runs inside the progress event, while step 3 is still reporting.
                if (e.Value == 30)
                    context.Abort();
            };
            context.ActivityReported += (s, e) => messages.Add(e.Value2);
            var task = new CountingTask();

            // The result is false because the task was aborted before finishing.
            bool finished = context.RunTask(task, false);

            Assert.False(finished);
            Assert.Equal(3, task.StepsDone);
            Assert.Equal(new[] { 10, 20, 30 }, progress);
            // Value2 carries the message text; the final entry joins the task title with ABORTED.
            Assert.Equal(new[] { "step 1", "step 2", "step 3", "Counting: ABORTED" }, messages);
        }
    }
}
