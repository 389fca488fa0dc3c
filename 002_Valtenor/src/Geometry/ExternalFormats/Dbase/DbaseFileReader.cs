/*
 * Parses a dBASE III table from a file or stream into a DbaseDatabase: the fixed header, then the
 * field descriptors up to a carriage-return byte, then every record field by field. Read stores
 * the database, the binary reader and, for files, the file name in fields that the private parsing
 * methods read and update, so one instance parses one table at a time. Header and field values are
 * checked as they are read, and every violation goes through Assert, which throws
 * InvalidFileFormatException. Field text is decoded with the database's encoding, which can come
 * from a .cpg or .cst file beside the table.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;

namespace Valtenor.Geometry.ExternalFormats.Dbase
{
	/// <summary>
	/// Implemention of a DBase III file format reader
	/// </summary>
	public class DbaseFileReader : IDbaseFileReader
	{
// ReSharper disable NotAccessedField.Local
		private DbaseDatabase			db;
		private string					fileName;
		private readonly IFileSystem	fileSystem;
		private BinaryReader			reader            = null;
		private uint					recordsCount;
// ReSharper restore NotAccessedField.Local

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fileSystem">The new dbase file system parser.</param>
		public DbaseFileReader(IFileSystem fileSystem)
		{
			this.fileSystem = fileSystem;
		}

		public DbaseDatabase Read(string fileName)
		{
			this.fileName = fileName;
			// The stream opened here is disposed once parsing ends, whether it succeeds or throws.
			using (Stream dbaseStream = this.fileSystem.OpenFileToRead(fileName))
			{
				return Read(dbaseStream);
			}
		}

		public DbaseDatabase Read(Stream inputStream)
		{
			this.db = new DbaseDatabase();
			// Disposing the BinaryReader also closes inputStream, so the caller's stream is closed
			// when Read returns.
			using (BinaryReader binaryReader = this.reader = new BinaryReader(inputStream))
			{
				ReadTableFileHeader();
			}

			return this.db;
		}

		[SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "recordLength")]
		[SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "headerStructureLength")]
		private void ReadTableFileHeader()
		{
			// Version 						//1 byte
			this.ReadVersion();

			// Last update date 			//3 bytes
			this.ReadLastUpdateDate();

			// Number of records in file 	//4 bytes
			this.recordsCount = this.reader.ReadUInt32();
			this.Assert(recordsCount >= 0, "Invalid number of records ({0})", this.recordsCount);

			// Length of header 			//2 bytes
			ushort headerStructureLength = this.reader.ReadUInt16();

			// Length of each record 		//2 bytes
			ushort recordLength = this.reader.ReadUInt16();

			// Reserved						//2 bytes
			ushort reservedBytes = this.reader.ReadUInt16();
			// The reserved word must be zero; a nonzero value fails the read.
			Assert(reservedBytes == 0, "Invalid DBF file header (0Ch-0Dh)");

			// Incomplete transaction flag	//1 byte
			byte incompleteTransactionFlag = this.reader.ReadByte();

			// Encryption flag 				//1 byte
			byte isEncrypted = this.reader.ReadByte();
			// Any nonzero encryption byte is rejected.
			Assert(!(isEncrypted != 0), "Encrypted DBF files are not supported");

			// Free record thread			//4 bytes
			uint firstFreeRecordNumber = this.reader.ReadUInt32();

			// Reserved for multi-user		//8 bytes
			this.reader.ReadBytes(8);
			
			// MDX flag						//1 byte
			byte productionMDXFileFlag = this.reader.ReadByte();

			// Language ID					//1 byte
			this.db.LanguageDriverId = this.reader.ReadByte();
			// With an ID of 0, FindEncoding looks for a sidecar encoding file; any other ID leaves
			// db.Encoding untouched here.
			if (this.db.LanguageDriverId == 0)
			{
				this.FindEncoding();
			}

			// Reserved bytes				//2 bytes
			reservedBytes = this.reader.ReadUInt16();
			Assert(reservedBytes == 0, "Invalid DBF file header (1Eh-1Fh)");

			// Field descriptor array		//32 bytes for each field
			this.ReadFieldDescriptors();

			// Assertions for invalid file format
            Assert(this.db.Fields.Count >= 1, "Invalid number of fields {0}", this.db.Fields.Count);

			// Records
			this.ReadRecords();
		}

		private void ReadVersion()
		{
			byte versionByte = this.reader.ReadByte();
			// Only the low three bits hold the level: 0x03 and 0x83 both give 3.
			this.db.DbaseLevel = versionByte & 7;
			this.Assert(this.db.DbaseLevel == 3, "Unsupported DBF file level version ({0})", this.db.DbaseLevel);
		}

		private void ReadLastUpdateDate()
		{
			byte year = this.reader.ReadByte();
			byte month = this.reader.ReadByte();
			byte day = this.reader.ReadByte();
			try
			{
				// The stored year counts from 1900. Out-of-range month or day values raise
				// ArgumentOutOfRangeException, a subclass of ArgumentException, and end in Assert.
				this.db.LastUpdateDate = new DateTime(1900 + year, month, day);
			}
			catch (ArgumentException ex)
			{
				this.Assert(false, "Invalid date: {0}", ex.Message);
			}
		}

		private void ReadFieldDescriptors()
		{
			while (true)
			{
				byte nextByte = this.reader.ReadByte();
				// A 0x0D byte ends the descriptor array; any other byte is the first character of
				// the next field name.
				if (nextByte == '\r')
				{
					break;
				}

				this.ReadFieldDescriptor(nextByte);
			}
		}

		private void ReadFieldDescriptor(byte firstChar)
		{
			// Each descriptor is 32 bytes: 11 name bytes (including the one already read), 1 type
			// byte, 4 skipped, 1 length, 1 decimal count, then 14 more skipped below.
			byte[] fieldNameRest = this.reader.ReadBytes(10);
			string fieldName = ((char)firstChar).ToString() + Encoding.ASCII.GetString(fieldNameRest);
			// NUL padding in the name is removed by MakeProperString.
			fieldName = MakeProperString(fieldName);
			DbaseField field = this.db.CreateField(fieldName);
			field.FieldType = this.ReadFieldType();
			this.reader.ReadUInt32();
			field.FieldLength = this.reader.ReadByte();
			field.DecimalCount = this.reader.ReadByte();
			Assert(field.DecimalCount <= 15, "Invalid field decimal count ({0})", field.DecimalCount);
			this.reader.ReadUInt16();
			this.reader.ReadByte();
			this.reader.ReadUInt16();
			this.reader.ReadByte();
			this.reader.ReadBytes(7);
			this.reader.ReadByte();
		}

		private DbaseFieldType ReadFieldType()
		{
			char fieldTypeChar = (char)this.reader.ReadByte();
			switch (fieldTypeChar)
			{
				case 'B':
					return DbaseFieldType.Binary;
				case 'C':
					return DbaseFieldType.Character;
				case 'D':
					return DbaseFieldType.Date;
				case 'N':
					return DbaseFieldType.Numeric;
				case 'L':
					return DbaseFieldType.Logical;
				case 'M':
					return DbaseFieldType.Memo;
				case '@':
					return DbaseFieldType.Timestamp;
				case 'l':
					return DbaseFieldType.Long;
				case '+':
					return DbaseFieldType.Autoincrement;
				case 'F':
					return DbaseFieldType.Float;
				case 'O':
					return DbaseFieldType.Double;
				case 'G':
					return DbaseFieldType.Ole;
			}

			this.Assert(false, "Invalid field type character ('{0}')", fieldTypeChar);
			// Assert(false, ...) always throws, so this return only gives every path a value.
			return DbaseFieldType.Autoincrement;
		}

		private void ReadRecords()
		{
			// InitializeRecords takes an int, so counts above Int32.MaxValue are rejected before
			// the cast.
			this.Assert(this.recordsCount <= Int32.MaxValue, "Invalid number of records ({0})", this.recordsCount);
			Stream stream = this.reader.BaseStream;
			if (stream.CanSeek)
			{
				// Each record takes at least its deletion flag byte
				long remainingBytes = stream.Length - stream.Position;
				// Each record takes at least one byte, so a header claiming 1000 records with 500
				// bytes left fails here, before InitializeRecords is called.
				this.Assert(this.recordsCount <= remainingBytes, "Invalid number of records ({0})", this.recordsCount);
			}

			this.db.InitializeRecords((int)this.recordsCount);
			// Records are read straight after the terminator byte; the header and record lengths
			// read from the header are not used to seek.
			for (long i = 0; i < this.recordsCount; i++)
			{
				this.ReadRecord();
			}
		}

		private void ReadRecord()
		{
			DbaseRecord record = new DbaseRecord(this.db);
			byte deletedFlag = this.reader.ReadByte();
			// Deleted rows are still added, flagged rather than skipped.
			record.IsDeleted = deletedFlag == '*';

			for (int fieldIndex = 0; fieldIndex < this.db.FieldsCount; fieldIndex++)
			{
				DbaseField field = this.db.Fields[fieldIndex];
				// Each field takes exactly FieldLength bytes, decoded with the database's encoding
				// before parsing.
				byte[] data = this.reader.ReadBytes(field.FieldLength);
				char[] chars = this.db.Encoding.GetChars(data);
				this.ParseRecordFieldData(record, field, fieldIndex, chars);
			}

			this.db.AddRecord(record);
		}

		private void ParseRecordFieldData(DbaseRecord record, DbaseField field, int fieldIndex, char[] data)
		{
			switch (field.FieldType)
			{
				// Character values are trimmed and stripped of NULs.
				case DbaseFieldType.Character:
					record[fieldIndex] = MakeProperString(new string(data));
					break;
				case DbaseFieldType.Date:
					this.ParseRecordDate(record, fieldIndex, data);
					break;
				case DbaseFieldType.Double:
					this.ParseRecordDouble(record, fieldIndex, data);
					break;
				case DbaseFieldType.Float:
					this.ParseRecordFloat(record, fieldIndex, data);
					break;
				case DbaseFieldType.Logical:
					ParseRecordLogical(record, fieldIndex, data);
					break;
				case DbaseFieldType.Numeric:
					this.ParseRecordNumeric(record, field, fieldIndex, data);
					break;
				case DbaseFieldType.Autoincrement:
				case DbaseFieldType.Long:
					this.ParseRecordInt(record, fieldIndex, data);
					break;
				// These types are read past, but their slot stays null.
				case DbaseFieldType.Binary:
				case DbaseFieldType.Memo:
				case DbaseFieldType.Ole:
				case DbaseFieldType.Timestamp:
					break;
				default:
					throw new NotSupportedException();
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void ParseRecordNumeric(DbaseRecord record, DbaseField field, int fieldIndex, char[] data)
		{
			string s = new string(data).Trim();
			// A blank or all-space value is stored as null rather than rejected.
			if (String.IsNullOrEmpty(s))
			{
				record[fieldIndex] = null;
			}
			else
			{
				// Without decimals the value becomes an int when it fits, else a long:
				// "3000000000" exceeds Int32.MaxValue and is stored as a long.
				if (field.DecimalCount == 0)
				{
                    // Parse into 64 bit integers so we know if the values were overflowed, in which case
                    // we will store the 64 bit value instead.
					try
					{
						long value = Int64.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
						if (value < Int32.MinValue || value > Int32.MaxValue)
                        {
							record[fieldIndex] = value;
                        }
                        else
                        {
							record[fieldIndex] = (int)value;
                        }
					}
					catch (Exception)
					{
						this.Assert(false, "Invalid integer value ('{0}')", s);
					}
				}
				else
				{
					try
					{
						// Decimal values use the invariant culture, so the separator is always a
						// period.
						record[fieldIndex] = Decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
					}
					catch (Exception)
					{
						this.Assert(false, "Invalid decimal value ('{0}')", s);
					}
				}
			}
		}

		private static void ParseRecordLogical(DbaseRecord record, int fieldIndex, char[] data)
		{
			// Only a first character of t or y, in either case, gives true; anything else,
			// including a blank, gives false.
			char logicalChar = Char.ToLowerInvariant(data[0]);
			bool val = logicalChar == 't' || logicalChar == 'y';
			record[fieldIndex] = val;
		}

		private void ParseRecordDate(DbaseRecord record, int fieldIndex, char[] data)
		{
			// Year
			int year;
			// Dates are eight characters: a 4-digit year, a 2-digit month and a 2-digit day. A
			// blank date fails here and throws, unlike a blank numeric.
			if (!Int32.TryParse(new string(data, 0, 4), out year))
			{
				this.Assert(false, "Invalid date year");
			}

			// Month
			int month;
			if (!Int32.TryParse(new string(data, 4, 2), out month))
			{
				this.Assert(false, "Invalid date month");
			}

			// Day
			int day;
			if (!Int32.TryParse(new string(data, 6, 2), out day))
			{
				this.Assert(false, "Invalid date day");
			}

			try
			{
				record[fieldIndex] = new DateTime(year, month, day);
			}
			catch (ArgumentException ex)
			{
				this.Assert(false, "Invalid date: {0}", ex.Message);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void ParseRecordFloat(DbaseRecord record, int fieldIndex, char[] data)
		{
			string s = new string(data);
			try
			{
				// NumberStyles.Float allows surrounding spaces, so the padded text is parsed
				// without trimming.
				float value = Single.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
				record[fieldIndex] = value;
			}
			catch (Exception)
			{
				this.Assert(false, "Invalid float value ('{0}')", s);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void ParseRecordDouble(DbaseRecord record, int fieldIndex, char[] data)
		{
			string s = new string(data);
			try
			{
				double value = Double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
				record[fieldIndex] = value;
			}
			catch (Exception)
			{
				this.Assert(false, "Invalid double value ('{0}')", s);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void ParseRecordInt(DbaseRecord record, int fieldIndex, char[] data)
		{
			string s = new string(data);
			try
			{
				// Long and autoincrement fields are parsed from their text as a 32-bit integer.
				int value = Int32.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
				record[fieldIndex] = value;
			}
			catch (Exception)
			{
				this.Assert(false, "Invalid integer value ('{0}')", s);
			}
		}

		private void FindEncoding()
		{
			// Try first '.cpg' file...
			string cpgFileName = Path.ChangeExtension(this.fileName, ".cpg");
			// The .cpg file is checked before the .cst file; with neither, db.Encoding is left
			// unchanged.
			if (this.fileSystem.DoesFileExist(cpgFileName))
			{
				this.ReadEncodingFile(cpgFileName);
				return;
			}

			// For some reason ESRI stores the codepage in a file named '.cst' instead for Shapefiles...
			string cstFileName = Path.ChangeExtension(this.fileName, ".cst");
			if (this.fileSystem.DoesFileExist(cstFileName))
			{
				this.ReadEncodingFile(cstFileName);
				return;
			}
		}

		private void ReadEncodingFile(string cpgFileName)
		{
			string encoding = this.fileSystem.ReadFileAsString(cpgFileName).Trim();
			try
			{
				// The trimmed file content is used as an encoding name; an unknown name raises
				// ArgumentException and ends in Assert.
				this.db.Encoding = Encoding.GetEncoding(encoding);
			}
			catch (ArgumentException)
			{
				this.Assert(false, "Unsupported shapefile encoding ('{0}')", encoding);
			}
		}

		private static string MakeProperString(string value)
		{
			// Trims surrounding whitespace, then removes every NUL character wherever it appears.
			return value.Trim().Replace("\0", String.Empty);
		}

		private void Assert(bool condition, string errorMessageFormat, params object[] args)
		{
			if (!condition)
			{
				// Messages are formatted with the invariant culture, and the file name is appended
				// when one has been set.
				string baseErrorMessage = String.Format(CultureInfo.InvariantCulture, errorMessageFormat, args);
				if (this.fileName == null)
				{
					throw new InvalidFileFormatException("DBF", baseErrorMessage);
				}

				string errorMessage = String.Format(CultureInfo.InvariantCulture, "{0} in file '{1}'", baseErrorMessage, this.fileName);
				throw new InvalidFileFormatException("DBF", errorMessage);
			}
		}
	}
}
