/*
 * Contract for a search solution: callers set its new value, accept or reject the change, record
 * running time and a time-out flag, and take a final clone.
 */
using System;

namespace Valtenor.Algorithms
{
	public interface ISimulatedAnnealingSolution
	{
		bool IsOptimal { get; }
		double SolutionValue { get; }
		TimeSpan RunningTime { get; }
		bool RunOutOfTime { get; }

		void AcceptChange();
		ISimulatedAnnealingSolution CloneAsFinalSolution();
		void RejectChange();
		void SetNewSolutionValue(double newValue);
		void SetRunningTime(TimeSpan runningTime, bool runOutOfTime);
	}
}
