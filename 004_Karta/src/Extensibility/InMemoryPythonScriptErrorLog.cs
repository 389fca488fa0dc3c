/*
 * Keeps the most recent Python script failures in memory, each stamped with the time service's
 * current time and holding the exception message plus the script's user-set variables; each
 * failure is also written to log4net at debug level.
 */
namespace Karta.Extensibility
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using Valtenor.Common.Misc;
	using log4net;

	public class InMemoryPythonScriptErrorLog : IPythonScriptErrorLog
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(InMemoryPythonScriptErrorLog));
		private readonly ITimeService timeService;
		private readonly List<PythonScriptErrorLogEntry> entries = new List<PythonScriptErrorLogEntry>();

		public InMemoryPythonScriptErrorLog(ITimeService timeService)
		{
			this.timeService = timeService;
		}

		#region IPythonScriptErrorLog Members

		public IList<PythonScriptErrorLogEntry> LogEntries
		{
			// Returns the live list, so callers see later additions and trims.
			get { return this.entries; }
		}

		public void ReportScriptError(IPythonScript script, Exception exception)
		{
			var errorMessage = BuildErrorMessage(script, exception);
			var logEntry = new PythonScriptErrorLogEntry(timeService.CurrentTime, errorMessage);
			AddLogEntry(logEntry);

			log.Debug("Python script error", exception);
		}

		#endregion

		private static string BuildErrorMessage(IPythonScript script, Exception exception)
		{
			var msgBuilder = new StringBuilder();

			// For one variable zoom set to 12, the text is "Error: msg", then "Variables:", then a
			// tab-indented "zoom : 12" line.
			msgBuilder.AppendFormat("Error: {0}{1}", exception.Message, Environment.NewLine);
			msgBuilder.AppendLine("Variables:");

			foreach (KeyValuePair<string, object> variable in script.ListUserDefinedVariables())
			{
				msgBuilder.AppendFormat("\t{0} : {1}{2}", variable.Key, variable.Value, Environment.NewLine);
			}

			return msgBuilder.ToString();
		}

		private void AddLogEntry(PythonScriptErrorLogEntry logEntry)
		{
			// At most ten entries are kept: the eleventh add makes the count 11, so index 0, the
			// oldest entry, is dropped.
			this.entries.Add(logEntry);

			// trim the log if too many entries
			if (this.entries.Count > 10)
			{
				// remove the oldest entry
				this.entries.RemoveAt(0);
			}
		}
	}
}
