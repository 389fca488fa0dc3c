/*
 * Writes each Python error to log4net at warning level, under a logger named after this class.
 */
namespace Karta.Infrastructure
{
	using System;
	using System.Reflection;
	using log4net;

	public class Log4NetPythonErrorLog : IPythonErrorLog
	{
		private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		#region IPythonErrorLog Members

		public void Log(Exception exception)
		{
			log.Warn("Python error", exception);
		}

		#endregion
	}
}
