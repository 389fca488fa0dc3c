/*
 * Generic sweep-line event contract with a sweep value and a class value, processed against a
 * status of type TStatus.
 */
namespace Valtenor.Geometry.Algorithms.SweepLine
{
	public interface ISweepLineEventPoint<TStatus>
	{
		float SweepLineValue { get; }
		float ClassValue { get; }

		void Process( TStatus status );
	}
}
