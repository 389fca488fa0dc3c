/*
 * Wraps one compiled IronPython script with its own scope. FromFile or FromString creates the
 * scope, reads the source and compiles it at once, so syntax errors surface at creation.
 * ExecuteScript then runs the compiled code in that scope and empties the scope afterwards.
 * Variables passed in with SetVariable go into the scope and are also remembered, so a failure
 * report can list them.
 */
namespace Karta.Extensibility
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using IronPython.Compiler;
	using Microsoft.Scripting;
	using Microsoft.Scripting.Hosting;

	public class PythonScript : IPythonScript
	{
		private readonly IPythonScriptEngine scriptEngine;
		/// <summary>
		/// Never cleared, so values from earlier runs stay listed in later error reports.
		/// </summary>
		private readonly Dictionary<string, object> userDefinedVariables = new Dictionary<string, object>();
		private ScriptScope scope;
		private ScriptSource source;
		private CompiledCode compiledCode;
		private string scriptDirectory;

		#region IPythonScript Members

		public static PythonScript FromFile(IPythonScriptEngine scriptEngine, string fileName)
		{
			string scriptDirectory = Path.GetDirectoryName(fileName);
			PythonScript pythonScript = new PythonScript(scriptEngine, scriptDirectory);

			// Search paths are set on the shared engine, so each file script replaces them for
			// every script: its own folder first, then the application's Python folder.
			List<string> paths = new List<string> { scriptDirectory, Path.Combine(scriptEngine.ApplicationDir, "Python") };
			scriptEngine.SetSearchPaths(paths);

			pythonScript.scope = scriptEngine.ScriptEngine.CreateScope();
			pythonScript.source = scriptEngine.ScriptEngine.CreateScriptSourceFromFile(fileName);
			pythonScript.CompileScript();

			return pythonScript;
		}

		public static PythonScript FromString(IPythonScriptEngine scriptEngine, string scriptSource)
		{
			// A script built from a string has no directory, so ScriptDirectory returns null.
			PythonScript pythonScript = new PythonScript(scriptEngine, null);
			pythonScript.scope = scriptEngine.ScriptEngine.CreateScope();
			pythonScript.source = scriptEngine.ScriptEngine.CreateScriptSourceFromString(scriptSource);
			pythonScript.CompileScript();

			return pythonScript;
		}

		public string ScriptDirectory
		{
			get { return this.scriptDirectory; }
		}

		public void ExecuteScript()
		{
			try
			{
				this.compiledCode.Execute(this.scope);
			}
			catch (Exception ex)
			{
				// A PythonScriptException, such as the interruption raised by the engine's trace
				// hook, passes through unwrapped and is not logged again here.
				if (ex is PythonScriptException)
				{
					// handled exception, rethrow it
					throw;
				}
				
				ExceptionOperations exceptionOperations = scriptEngine.ScriptEngine.GetService<ExceptionOperations>();

				this.scriptEngine.Log.ReportScriptError(this, ex);
				throw new PythonScriptException("Python script failure", ex, exceptionOperations);
			}
			finally
			{
				// Runs after the catch has reported the error, so the report still sees the scope.
				// Every run starts from an empty scope, and variables must be set again before the
				// next run.
				ClearScope();
			}
		}

		public T ExecuteScript<T>()
		{
			try
			{
				// Unlike the untyped overload, every exception here, PythonScriptException
				// included, is reported and wrapped.
				return this.compiledCode.Execute<T>(this.scope);
			}
			catch (Exception ex)
			{
				ExceptionOperations exceptionOperations = scriptEngine.ScriptEngine.GetService<ExceptionOperations>();

				this.scriptEngine.Log.ReportScriptError(this, ex);
				throw new PythonScriptException("Python script failure", ex, exceptionOperations);
			}
			finally
			{
				ClearScope();
			}
		}

		public IEnumerable<KeyValuePair<string, object>> ListUserDefinedVariables()
		{
			return this.userDefinedVariables;
		}

		public void SetVariable(string name, object value)
		{
			this.scope.SetVariable(name, value);
			this.userDefinedVariables[name] = value; // remember any manually set variables
		}

		#endregion

		protected PythonScript(IPythonScriptEngine scriptEngine, string scriptDirectory)
		{
			this.scriptEngine = scriptEngine;
			this.scriptDirectory = scriptDirectory;
		}

		private void CompileScript()
		{
			if (this.source == null)
			{
				throw new InvalidOperationException("source is null.");
			}

			PythonCompilerOptions options = new PythonCompilerOptions();
			options.Optimized = true;

			this.compiledCode = this.source.Compile(options);
		}

		private void ClearScope()
		{
			// get all variable names from scope
			foreach (string varName in this.scope.GetVariableNames())
			{
				// ignore special built-in names which cannot be removed
				if (!varName.StartsWith("__", StringComparison.Ordinal))
				{
					this.scope.RemoveVariable(varName);
				}
			}
		}
	}
}
