/*
 * Replaces the value of the geometry bounds scripting parameter with the rectangular bounds
 * supplied at construction. Execute does nothing else, so running the command again applies the
 * same bounds again.
 */
using Valtenor.Common.Commands;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Karta.Scripting.Parameters;

namespace Karta.Commands
{
    public class SetRectGeometryBoundsCommand : ICommand
    {
        private readonly GeometryBoundsScriptingParameter geometryBoundsScriptingParameter;
        private readonly RectangularGeometryBounds newBounds;

        public SetRectGeometryBoundsCommand(GeometryBoundsScriptingParameter geometryBoundsScriptingParameter, RectangularGeometryBounds newBounds)
        {
            this.geometryBoundsScriptingParameter = geometryBoundsScriptingParameter;
            this.newBounds = newBounds;
        }

        public void Execute(ITaskExecutionContext context)
        {
            geometryBoundsScriptingParameter.SetValue(newBounds);
        }
    }
}
