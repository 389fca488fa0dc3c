/*
 * Generates terrain geometry for a World within a task execution context.
 */
using Valtenor.Common.Tasks;

namespace Karta.D3
{
    public interface ITerrainGeometryGenerator
    {
        void Generate(ITaskExecutionContext context, World world);
    }
}
