/*
 * Describes one column of a dBASE table: its name, type, byte width and decimal count, plus the
 * column position fixed when it is created.
 */
namespace Valtenor.Geometry.ExternalFormats.Dbase
{
	public class DbaseField
	{
		private readonly int fieldIndex;

		public DbaseField(int fieldIndex)
		{
			this.fieldIndex = fieldIndex;
		}

		public string Name { get; set; }

		public DbaseFieldType FieldType { get; set; }

		public int FieldLength { get; set; }

		public int DecimalCount { get; set; }

		public int FieldIndex
		{
			get { return this.fieldIndex; }
		}
	}
}
