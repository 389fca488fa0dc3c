/*
 * Holds one row's parsed values, one slot per field in the database's field order and sized when
 * constructed, plus whether the row is marked deleted.
 */
namespace Valtenor.Geometry.ExternalFormats.Dbase
{
	public class DbaseRecord
	{
		private object[] fieldValues;

		public DbaseRecord(DbaseDatabase db)
		{
			this.fieldValues = new object[db.FieldsCount];
		}

		public bool IsDeleted { get; set; }

		public object this[int fieldIndex]
		{
			get { return this.fieldValues[fieldIndex]; }
			set { this.fieldValues[fieldIndex] = value; }
		}
	}
}
