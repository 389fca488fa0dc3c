/*
 * Shifts the current geometry bounds by a fixed delta. Execute fetches the bounds from the
 * scripting parameter, offsets them by the delta given at construction, and stores the result back
 * as the parameter's new value.
 */
using Valtenor.Common.Commands;
using Valtenor.Common.Tasks;
using Karta.Scripting.Parameters;
using Valtenor.Geometry;

namespace Karta.Commands
{
    public class MoveGeometryBoundsCommand : ICommand
    {
        private readonly GeometryBoundsScriptingParameter geometryBoundsScriptingParameter;
        private readonly IPointD2 delta;

        public MoveGeometryBoundsCommand(GeometryBoundsScriptingParameter geometryBoundsScriptingParameter, IPointD2 delta)
        {
            this.geometryBoundsScriptingParameter = geometryBoundsScriptingParameter;
            this.delta = delta;
        }

        public void Execute(ITaskExecutionContext context)
        {
            IGeometryBounds movedBounds = geometryBoundsScriptingParameter.FetchGeometryBounds().Offset(delta);
            geometryBoundsScriptingParameter.SetValue(movedBounds);
        }
    }
}
