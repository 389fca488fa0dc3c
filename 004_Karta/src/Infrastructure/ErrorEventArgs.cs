/*
 * Carries an exception and an optional message to error event handlers.
 */
namespace Karta.Infrastructure
{
	using System;

	public class ErrorEventArgs : EventArgs
	{
		private Exception error;
		private string errorMessage;

		/// <summary>
		/// With this constructor, ErrorMessage stays null.
		/// </summary>
		public ErrorEventArgs(Exception error)
		{
			this.error = error;
		}

		public ErrorEventArgs(Exception error, string errorMessage)
		{
			this.error = error;
			this.errorMessage = errorMessage;
		}

		public Exception Error
		{
			get { return this.error; }
		}

		public string ErrorMessage
		{
			get { return this.errorMessage; }
		}
	}
}
