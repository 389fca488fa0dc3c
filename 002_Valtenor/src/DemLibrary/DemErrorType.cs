/*
 * Enum that classifies DEM failures as no data, unsupported type, invalid source or other.
 */
namespace Valtenor.DemLibrary
{
	public enum DemErrorType
	{
		NoDemDataAvailable,
		UnsupportedDemType,
		InvalidDemSource,
		Other
	}
}
