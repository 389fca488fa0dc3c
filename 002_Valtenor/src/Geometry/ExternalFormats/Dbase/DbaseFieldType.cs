/*
 * Enum of twelve dBase field types, from Autoincrement to Timestamp.
 */
namespace Valtenor.Geometry.ExternalFormats.Dbase
{
	public enum DbaseFieldType
	{
		Autoincrement,
		Binary,
		Character,
		Date,
		Double,
		Float,
		Logical,
		Long,
		Memo,
		Numeric,
		Ole,
		Timestamp
	}
}
