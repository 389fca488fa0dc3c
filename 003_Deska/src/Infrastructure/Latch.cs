using System;

namespace Deska.Infrastructure
{
	/// <summary>
	/// A reentrant counter; it is open while any OpenLatchAndExecuteAction call is in progress,
	/// nested calls included. It uses no locking, so it is meant for one thread.
	/// </summary>
	public class Latch
	{
		private int count = 0;

		public bool IsOpen
		{
			get
			{
				return count > 0;
			}
		}

		public void OpenLatchAndExecuteAction(Action action)
		{
			if (action == null)
				throw new ArgumentNullException("action");
			Increment();
			try {
				action();
			}
			finally {
				// Decrementing in finally keeps the count balanced when the action throws.
				Decrement();
			}
		}

		public void ExecuteOnlyIfLatchClosed(Action action)
		{
			if (action == null)
				throw new ArgumentNullException("action");
			if (IsOpen)
				return;
			action();
		}

		private void Increment()
		{
			count++;
		}
		private void Decrement()
		{
			count--;
		}
	}

	public static class LatchExtensions
	{
		/// <summary>
		/// Safely calls the specified action using another thread within the synchronization context and with an open latch.
		/// </summary>
		/// <param name="latch">Latch.</param>
		/// <param name="syncContext">Sync context.</param>
		/// <param name="action">Action.</param>
		public static void Post(this Latch latch, ISyncContext syncContext, Action action)
		{
			// Only the act of posting runs with the latch open; the posted action may run after
			// the latch has closed again.
			latch.OpenLatchAndExecuteAction(() => syncContext.Post(action));
		}

		/// <summary>
		/// Safely calls the specified action using the current thread within the synchronization context and with an open latch.
		/// </summary>
		/// <param name="latch">Latch.</param>
		/// <param name="syncContext">Sync context.</param>
		/// <param name="action">Action.</param>
		public static void Run(this Latch latch, ISyncContext syncContext, Action action)
		{
			// Run executes the action while the latch is still open.
			latch.OpenLatchAndExecuteAction(() => syncContext.Run(action));
		}
	}
}
