/*
 * User command, run under the clear-print-bounds alias, that calls ResetValue on the printing
 * bounds scripting parameter and then writes a confirmation to the task context.
 */
using Valtenor.Common.Commands;
using Valtenor.Common.Tasks;
using Karta.Scripting.Parameters;

namespace Karta.Commands
{
    [UserCommand(Alias = CommandAlias, Description = "clears the printing/exporting bounds")]
    public class ClearPrintBoundsCommand : UserCommandBase
    {
        public const string CommandAlias = "clear-print-bounds";
        private readonly PrintingBoundsScriptingParameter boundsScriptingParameter;

        public ClearPrintBoundsCommand(PrintingBoundsScriptingParameter boundsScriptingParameter)
        {
            this.boundsScriptingParameter = boundsScriptingParameter;
        }

        public override void Execute(ITaskExecutionContext context)
        {
            boundsScriptingParameter.ResetValue();
            context.Write("Printing bounds were cleared.");
        }
    }
}
