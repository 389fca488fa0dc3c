/*
 * Supplies a single stream to the Python engine; the default is the console's standard output.
 */
namespace Karta.Extensibility
{
	using System;
	using System.IO;

	public class SimplePythonOutput : IPythonOutput
	{
		private readonly Stream outputStream;

		public SimplePythonOutput()
		{
			this.outputStream = Console.OpenStandardOutput();
		}

		public SimplePythonOutput(Stream outputStream)
		{
			this.outputStream = outputStream;
		}

		#region IPythonOutput Members

		public Stream OutputStream
		{
			get { return this.outputStream; }
		}

		public Stream ErrorOutputStream
		{
			// Errors go to the same stream as normal output.
			get { return this.outputStream; }
		}

		#endregion
	}
}
