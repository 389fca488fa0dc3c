namespace Karta.Extensibility
{
	using System;
	using Microsoft.Scripting.Hosting;

	/// <summary>
	/// A Python script failed to compile or run, or was interrupted by the user. When the engine's
	/// exception operations are given, the message includes the Python traceback of the inner
	/// exception.
	/// </summary>
	[Serializable]
	public class PythonScriptException : Exception
	{
		private readonly string pythonDetails;

		public PythonScriptException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public PythonScriptException(string message, Exception innerException, ExceptionOperations exceptionOperations)
			: base(message, innerException)
		{
			if (exceptionOperations != null && innerException != null)
			{
				this.pythonDetails = exceptionOperations.FormatException(innerException);
			}
		}

		private PythonScriptException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// The message followed by the Python traceback when known, else by the inner exception's
		/// message.
		/// </summary>
		public override string Message
		{
			get
			{
				if (this.pythonDetails != null)
				{
					return base.Message + Environment.NewLine + this.pythonDetails;
				}

				if (this.InnerException != null)
				{
					return base.Message + ": " + this.InnerException.Message;
				}

				return base.Message;
			}
		}

		/// <summary>
		/// Creates the exception thrown from the trace hook to stop a running script.
		/// </summary>
		public static PythonScriptException ScriptInterrupted(string message)
		{
			return new PythonScriptException(message);
		}
	}
}
