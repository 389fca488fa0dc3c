/*
 * User command, run under the reset-geo-bounds alias, that calls ResetValue on the geometry bounds
 * scripting parameter. The command's description calls this unlocking the bounds. It then writes a
 * confirmation message to the task context.
 */
using Valtenor.Common.Commands;
using Valtenor.Common.Tasks;
using Karta.Scripting.Parameters;

namespace Karta.Commands
{
    [UserCommand(Alias = CommandAlias, Description = "resets (unlocks) the geometry bounds", HelpLink="ResetGeometryBounds")]
    public class ResetGeometryBoundsCommand : UserCommandBase
    {
        public const string CommandAlias = "reset-geo-bounds";
        private readonly GeometryBoundsScriptingParameter boundsScriptingParameter;

        public ResetGeometryBoundsCommand(GeometryBoundsScriptingParameter boundsScriptingParameter)
        {
            this.boundsScriptingParameter = boundsScriptingParameter;
        }

        public override void Execute(ITaskExecutionContext context)
        {
            boundsScriptingParameter.ResetValue();
            context.Write("Bounds were unlocked");
        }
    }
}
