/*
 * Loads content from a named file within a task execution context.
 */
using Valtenor.Common.Tasks;

namespace Karta
{
    public interface ILoadableFromFile
    {
        #region Functions

        void Load(string fileName, ITaskExecutionContext taskExecutionContext);

        #endregion
    }
}
