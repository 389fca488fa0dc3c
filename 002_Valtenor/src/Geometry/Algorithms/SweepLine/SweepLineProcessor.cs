/*
 * Sorts sweep-line event points in place by sweep value, with class value breaking ties, then
 * calls Process on each in that order. All the events share one status object, which carries the
 * algorithm's state from one event to the next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.Algorithms.SweepLine
{
	public class SweepLineProcessor<TStatus>
	{
		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
		public void Run(List<ISweepLineEventPoint<TStatus>> eventPoints, TStatus status)
		{
			SortEventPoints(eventPoints);

			// run the event processing
			foreach (ISweepLineEventPoint<TStatus> eventPoint in eventPoints)
			{
				eventPoint.Process(status);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
		public static void SortEventPoints(List<ISweepLineEventPoint<TStatus>> eventPoints)
		{
			eventPoints.Sort(CompareEvents);
		}

		private static int CompareEvents(ISweepLineEventPoint<TStatus> x, ISweepLineEventPoint<TStatus> y)
		{
			int primarySortResult = x.SweepLineValue.CompareTo(y.SweepLineValue);
			if (primarySortResult != 0)
			{
				return primarySortResult;
			}

			// Equal sweep values fall back to class value, lower first. Events equal in both may
			// end up in any order, since List.Sort is not stable.
			return x.ClassValue.CompareTo(y.ClassValue);
		}
	}
}
