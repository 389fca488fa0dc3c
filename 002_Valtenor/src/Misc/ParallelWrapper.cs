using System;
using System.Threading.Tasks;

namespace Valtenor.Misc
{
	/// <summary>
	/// Runs a loop body for every index from 'from' (inclusive) to 'to' (exclusive) on the thread
	/// pool, returning when all have finished.
	/// </summary>
	public static class ParallelWrapper
	{
		public static void For(int from, int to, Action<int> body)
		{
			Parallel.For(from, to, body);
		}

		/// <summary>
		/// The body gets the loop state, so it can stop the loop early.
		/// </summary>
		public static void For(int from, int to, Action<int, ParallelLoopState> body)
		{
			Parallel.For(from, to, body);
		}
	}
}
