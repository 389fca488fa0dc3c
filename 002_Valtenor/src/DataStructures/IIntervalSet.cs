/*
 * Contract for a set of float intervals: intervals are added by their endpoints, totalled by
 * length, listed by start and validated.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.DataStructures
{
	public interface IIntervalSet
	{
		float TotalIntervalsLength { get; }

		[SuppressMessage( "Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "To" )]
		void AddInterval( float from, float to );
		IList<float> ListIntervalStarts();
		void Validate();
	}
}
