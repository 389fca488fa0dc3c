using System;
using System.Diagnostics.CodeAnalysis;

namespace Deska.Infrastructure
{
	/// <summary>
	/// For unit tests that don't really need synchronization context.
	/// </summary>
	public class DummySyncContext : ISyncContext
	{
		/// <summary>
		/// Runs everything inline on the calling thread, with no queuing.
		/// </summary>
		public void Post(Action action)
		{
			action();
		}

		public void Run(Action action)
		{
			action();
		}

		public T Run<T>(Func<T> func)
		{
			return func();
		}
	}
}
