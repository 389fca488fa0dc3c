/*
 * Declares a Python scripting host built on the DLR ScriptEngine from Microsoft.Scripting.Hosting.
 * It creates IPythonScript objects from a file or from source text, manages module search paths
 * and loaded assemblies, and can reload. Script failures go to an IPythonScriptErrorLog, which
 * collects PythonScriptErrorLogEntry records from the script and exception reported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Tasks;
using Microsoft.Scripting.Hosting;

namespace Karta.Extensibility
{
    #region Interfaces

    public interface IPythonScriptEngine
    {
        #region Properties

        string ApplicationDir { get; }
        IPythonScriptErrorLog Log { get; }
        ScriptEngine ScriptEngine { get; }
        bool TraceEnabled { get; set; }

        #endregion

        #region Functions

        IPythonScript CreateScriptFromFile(string scriptFileName);
        IPythonScript CreateScriptFromString(string scriptSource);
        /// <summary>
        /// This overload takes a second source string; the first is named as imported source.
        /// </summary>
        IPythonScript CreateScriptFromString(string importedScriptSource, string scriptSource);
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        ICollection<string> GetSearchPaths();
        void LoadAssembly(System.Reflection.Assembly assembly);
        void Reload();
        void SetExecutionContext(ITaskExecutionContext context);
        /// <summary>
        /// Search paths are read and replaced as a whole collection of strings.
        /// </summary>
        void SetSearchPaths(ICollection<string> paths);

        #endregion
    }

    public interface IPythonScriptErrorLog
    {
        #region Properties

        IList<PythonScriptErrorLogEntry> LogEntries { get; }
        
        #endregion

        #region Functions

        void ReportScriptError(IPythonScript script, Exception exception);
        
        #endregion
    }
    #endregion
}
