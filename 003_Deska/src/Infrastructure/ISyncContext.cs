using System;

namespace Deska.Infrastructure
{
	/// <summary>
	/// Runs actions on the user interface thread.
	/// </summary>
	public interface ISyncContext
	{
		/// <summary>
		/// Queues the action and returns at once.
		/// </summary>
		void Post(Action action);

		/// <summary>
		/// Runs the action and waits for it to finish.
		/// </summary>
		void Run(Action action);

		T Run<T>(Func<T> func);
	}
}
