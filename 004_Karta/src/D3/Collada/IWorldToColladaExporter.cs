/*
 * Exports a World to COLLADA in an output directory under a task context, returning a list of
 * strings.
 */
using Valtenor.Common.Tasks;

namespace Karta.D3.Collada
{
    public interface IWorldToColladaExporter
    {
        #region Interface

        System.Collections.Generic.IList<string> Export(ITaskExecutionContext context, World world, string outputDir);

        #endregion
    }
}
