/*
 * Owns the IronPython engine that scripts share. It builds the engine with its output streams,
 * optionally installs a trace hook for interruption, and turns compile-time syntax errors into
 * PythonScriptException. Scripts reach back through it for search paths, the error log and engine
 * services. Reload throws the current runtime away and starts a fresh one.
 */
namespace Karta.Extensibility
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Text;
	using Valtenor.Common.FileSystem;
	using Valtenor.Common.Tasks;
	using IronPython.Hosting;
	using IronPython.Runtime.Exceptions;
	using Microsoft.Scripting;
	using Microsoft.Scripting.Hosting;
	using Microsoft.Scripting.Runtime;

	public class PythonScriptEngine : IPythonScriptEngine
	{
		private ScriptEngine scriptEngine;
		private readonly IPythonScriptErrorLog errorLog;
		private readonly IApplicationInfo applicationInfo;
		private IPythonOutput output;
		/// <summary>
		/// Read by the trace hook; while this is null, scripts cannot be interrupted.
		/// </summary>
		private ITaskExecutionContext taskExecutionContext;

		public PythonScriptEngine(
			IPythonScriptErrorLog errorLog,
			IPythonOutput output,
			IApplicationInfo applicationInfo)
		{
			this.output = output;
			this.errorLog = errorLog;
			this.applicationInfo = applicationInfo;
			Reload();
		}

		public ScriptEngine ScriptEngine { get { return this.scriptEngine; } }

		/// <summary>
		/// Read only by Reload, so a change takes effect at the next Reload.
		/// </summary>
		public bool TraceEnabled { get; set; }

		public string ApplicationDir
		{
			get { return this.applicationInfo.AppRootDirectory; }
		}

		public IPythonScriptErrorLog Log
		{
			get { return this.errorLog; }
		}

		public IPythonScript CreateScriptFromFile(string scriptFileName)
		{
			try
			{
				return PythonScript.FromFile(this, scriptFileName);
			}
			catch (SyntaxErrorException ex)
			{
				throw new PythonScriptException("Python script failure", ex);
			}
		}

		public IPythonScript CreateScriptFromString(string scriptSource)
		{
			if (!string.IsNullOrEmpty(scriptSource))
			{
				try
				{
					return PythonScript.FromString(this, scriptSource);
				}
				catch (SyntaxErrorException ex)
				{
					throw new PythonScriptException("Python script failure", ex);
				}
			}

			// A null or empty source yields null, not a script.
			return null;
		}

		public IPythonScript CreateScriptFromString(string importedScriptSource, string scriptSource)
		{
			string fullScriptSource;
			if (!string.IsNullOrEmpty(importedScriptSource))
			{
				// For the import "import x" and the script "f()", the source becomes those two
				// lines, with the import first.
				fullScriptSource = importedScriptSource + Environment.NewLine + scriptSource;
			}
			else
			{
				fullScriptSource = scriptSource;
			}

			// Only the script part is tested: an import with an empty script still gives null.
			if (!string.IsNullOrEmpty(scriptSource))
			{
				try
				{
					return PythonScript.FromString(this, fullScriptSource);
				}
				catch (SyntaxErrorException ex)
				{
					throw new PythonScriptException("Python script failure", ex);
				}
			}

			return null;
		}

		public ICollection<string> GetSearchPaths()
		{
			return this.scriptEngine.GetSearchPaths();
		}

		public void LoadAssembly(Assembly assembly)
		{
			this.scriptEngine.Runtime.LoadAssembly(assembly);
		}

		public void Reload()
		{
			if (this.scriptEngine != null)
			{
				// Assemblies and search paths given to the old runtime do not carry over to the
				// new engine.
				this.scriptEngine.Runtime.Shutdown();
				this.scriptEngine = null;
			}

			var options = new Dictionary<string, object>();
			options["LightweightScopes"] = ScriptingRuntimeHelpers.True;
			this.scriptEngine = Python.CreateEngine(options);
			if (this.TraceEnabled)
			{
				Python.SetTrace(this.scriptEngine, this.PythonTrace);
			}

			// Both streams get UTF-8 without a byte order mark.
			this.scriptEngine.Runtime.IO.SetOutput(output.OutputStream, new UTF8Encoding(false));
			this.scriptEngine.Runtime.IO.SetErrorOutput(output.ErrorOutputStream, new UTF8Encoding(false));
		}

		public void SetExecutionContext(ITaskExecutionContext context)
		{
			this.taskExecutionContext = context;
		}

		public void SetSearchPaths(ICollection<string> paths)
		{
			this.scriptEngine.SetSearchPaths(paths);
		}

		/// <summary>
		/// Called for trace events while scripts run. It throws once the context asks to abort, and
		/// returns itself so tracing continues in each new frame.
		/// </summary>
		private TracebackDelegate PythonTrace(TraceBackFrame frame, string result, object payload)
		{
			if (this.taskExecutionContext != null && this.taskExecutionContext.ShouldAbort)
			{
				throw PythonScriptException.ScriptInterrupted("Script has been interrupted by user.");
			}

			return this.PythonTrace;
		}
	}
}
