/*
 * A prepared Python script that runs with or without a typed result, takes variables by name, and
 * lists user-defined variables as name-value pairs.
 */
using System.Collections.Generic;

namespace Karta.Extensibility
{
    #region Interfaces

    public interface IPythonScript
    {
        #region Properties

        string ScriptDirectory { get; }

        #endregion

        #region Functions

        void ExecuteScript();

        T ExecuteScript<T>();

        IEnumerable<KeyValuePair<string, object>> ListUserDefinedVariables();

        void SetVariable(string name, object value);

        #endregion
    }

    #endregion
}
