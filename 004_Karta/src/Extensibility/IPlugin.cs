/*
 * A plugin with a single parameterless Initialize entry point.
 */
namespace Karta.Extensibility
{
    public interface IPlugin
    {
        #region Functions

        void Initialize();

        #endregion
    }
}
