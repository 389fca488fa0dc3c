using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Valtenor.Geometry.ExternalFormats.Dbase
{
	/// <summary>
	/// A dBase table in memory: the header values, the field descriptors and the records. Fields
	/// must all be created before the first record, since a record is sized from FieldsCount.
	/// </summary>
	public class DbaseDatabase
	{
		private readonly List<DbaseField> fields = new List<DbaseField>();
		private List<DbaseRecord> records = new List<DbaseRecord>();
		private Encoding encoding;

		public DbaseDatabase()
		{
			DbaseLevel = 3;
			LastUpdateDate = DateTime.Today;
		}

		/// <summary>
		/// The dBase level from the low bits of the version byte; only level 3 is read and written.
		/// </summary>
		public int DbaseLevel { get; set; }

		/// <summary>
		/// The language driver id of the header, which names the code page of the text fields;
		/// zero names none.
		/// </summary>
		public byte LanguageDriverId { get; set; }

		/// <summary>
		/// The encoding of the text fields: the one set explicitly (e.g. from a .cpg file), else the
		/// code page of the language driver id, else the system default ANSI encoding.
		/// </summary>
		public Encoding Encoding
		{
			get
			{
				if (encoding != null)
					return encoding;
				int codePage = CodePageOfLanguageDriver(LanguageDriverId);
				if (codePage != 0)
				{
					try
					{
						return Encoding.GetEncoding(codePage);
					}
					catch (ArgumentException)
					{
						// The code page is not installed; fall back to the default below.
					}
					catch (NotSupportedException)
					{
					}
				}
				return Encoding.Default;
			}
			set { encoding = value; }
		}

		public DateTime LastUpdateDate { get; set; }

		public IList<DbaseField> Fields
		{
			get { return fields; }
		}

		public int FieldsCount
		{
			get { return fields.Count; }
		}

		public IList<DbaseRecord> Records
		{
			get { return records; }
		}

		public int RecordsCount
		{
			get { return records.Count; }
		}

		/// <summary>
		/// Adds a new field with the next index.
		/// </summary>
		public DbaseField CreateField(string name)
		{
			if (records.Count > 0)
				throw new InvalidOperationException("Fields cannot be added once the table has records.");
			DbaseField field = new DbaseField(fields.Count);
			field.Name = name;
			fields.Add(field);
			return field;
		}

		/// <summary>
		/// The field with the name (compared without regard to case, as dBase does).
		/// </summary>
		/// <exception cref="KeyNotFoundException">There is no such field.</exception>
		public DbaseField GetFieldByName(string name)
		{
			foreach (DbaseField field in fields)
			{
				if (string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase))
					return field;
			}
			throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "The table has no field '{0}'.", name));
		}

		/// <summary>
		/// Clears the records and reserves room for the expected count.
		/// </summary>
		public void InitializeRecords(int recordsCount)
		{
			records = new List<DbaseRecord>(recordsCount);
		}

		public void AddRecord(DbaseRecord record)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			records.Add(record);
		}

		/// <summary>
		/// The code pages of the common dBase/ESRI language driver ids; 0 for an unknown id.
		/// </summary>
		private static int CodePageOfLanguageDriver(byte languageDriverId)
		{
			switch (languageDriverId)
			{
				case 0x01: return 437;
				case 0x02: return 850;
				case 0x03: return 1252;
				case 0x04: return 10000;
				case 0x08: return 865;
				case 0x09: return 437;
				case 0x0A: return 850;
				case 0x0B: return 437;
				case 0x0D: return 437;
				case 0x0E: return 850;
				case 0x0F: return 437;
				case 0x10: return 850;
				case 0x11: return 437;
				case 0x12: return 850;
				case 0x13: return 932;
				case 0x14: return 850;
				case 0x15: return 437;
				case 0x16: return 850;
				case 0x17: return 865;
				case 0x18: return 437;
				case 0x19: return 437;
				case 0x1A: return 850;
				case 0x1B: return 437;
				case 0x1C: return 863;
				case 0x1D: return 850;
				case 0x1F: return 852;
				case 0x22: return 852;
				case 0x23: return 852;
				case 0x24: return 860;
				case 0x25: return 850;
				case 0x26: return 866;
				case 0x37: return 850;
				case 0x40: return 852;
				case 0x4D: return 936;
				case 0x4E: return 949;
				case 0x4F: return 950;
				case 0x50: return 874;
				case 0x57: return 1252;
				case 0x58: return 1252;
				case 0x59: return 1252;
				case 0x64: return 852;
				case 0x65: return 866;
				case 0x66: return 865;
				case 0x67: return 861;
				case 0x6A: return 737;
				case 0x6B: return 857;
				case 0x78: return 950;
				case 0x79: return 949;
				case 0x7A: return 936;
				case 0x7B: return 932;
				case 0x7C: return 874;
				case 0x86: return 737;
				case 0x87: return 852;
				case 0x88: return 857;
				case 0xC8: return 1250;
				case 0xC9: return 1251;
				case 0xCA: return 1254;
				case 0xCB: return 1253;
				case 0xCC: return 1257;
				default: return 0;
			}
		}
	}
}
