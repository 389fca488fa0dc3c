using System;
using System.Globalization;
using System.IO;
using System.Text;
using Valtenor.Common.FileSystem;

namespace Valtenor.Geometry.ExternalFormats.Dbase
{
	/// <summary>
	/// Writes a dBase III table (.dbf) in the layout <see cref="DbaseFileReader"/> reads: the
	/// 32-byte header, one 32-byte descriptor per field, the 0x0D terminator, the records as
	/// fixed-width text and the 0x1A end-of-file marker.
	/// </summary>
	public class DbaseFileWriter : IDbaseFileWriter
	{
		private readonly IFileSystem fileSystem;

		public DbaseFileWriter(IFileSystem fileSystem)
		{
			this.fileSystem = fileSystem;
		}

		public void Write(DbaseDatabase db, string fileName)
		{
			using (Stream stream = this.fileSystem.OpenFileToWrite(fileName))
			{
				Write(db, stream);
			}
		}

		/// <summary>
		/// Writes the table into the stream, leaving the stream open.
		/// </summary>
		public void Write(DbaseDatabase db, Stream outputStream)
		{
			if (db == null)
				throw new ArgumentNullException("db");
			if (db.FieldsCount == 0)
				throw new ArgumentException("A dBase table needs at least one field.", "db");

			Encoding encoding = db.Encoding;
			BinaryWriter writer = new BinaryWriter(outputStream);

			int recordLength = 1;
			foreach (DbaseField field in db.Fields)
			{
				if (field.FieldLength <= 0 || field.FieldLength > 255)
					throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid length {0} of field '{1}'.", field.FieldLength, field.Name), "db");
				recordLength += field.FieldLength;
			}
			if (recordLength > ushort.MaxValue)
				throw new ArgumentException("The records are too long.", "db");

			// Header
			writer.Write((byte)3);
			DateTime date = db.LastUpdateDate;
			writer.Write((byte)Math.Max(0, Math.Min(255, date.Year - 1900)));
			writer.Write((byte)date.Month);
			writer.Write((byte)date.Day);
			writer.Write((uint)db.RecordsCount);
			writer.Write((ushort)(32 + 32 * db.FieldsCount + 1));
			writer.Write((ushort)recordLength);
			writer.Write((ushort)0); // reserved
			writer.Write((byte)0); // incomplete transaction
			writer.Write((byte)0); // not encrypted
			writer.Write((uint)0); // free record thread
			writer.Write(new byte[8]); // reserved for multi-user
			writer.Write((byte)0); // no MDX file
			writer.Write(db.LanguageDriverId);
			writer.Write((ushort)0); // reserved

			// Field descriptors
			foreach (DbaseField field in db.Fields)
			{
				byte[] name = new byte[11];
				byte[] nameBytes = Encoding.ASCII.GetBytes(field.Name ?? string.Empty);
				Array.Copy(nameBytes, name, Math.Min(10, nameBytes.Length));
				writer.Write(name);
				writer.Write((byte)FieldTypeChar(field.FieldType));
				writer.Write((uint)0); // field data address
				writer.Write((byte)field.FieldLength);
				writer.Write((byte)field.DecimalCount);
				writer.Write(new byte[14]); // reserved, work area, flags
			}
			writer.Write((byte)0x0D);

			// Records
			foreach (DbaseRecord record in db.Records)
			{
				writer.Write((byte)(record.IsDeleted ? '*' : ' '));
				for (int i = 0; i < db.FieldsCount; i++)
				{
					DbaseField field = db.Fields[i];
					writer.Write(FormatValue(field, record[i], encoding));
				}
			}
			writer.Write((byte)0x1A);
			writer.Flush();
		}

		private static char FieldTypeChar(DbaseFieldType fieldType)
		{
			switch (fieldType)
			{
				case DbaseFieldType.Binary: return 'B';
				case DbaseFieldType.Character: return 'C';
				case DbaseFieldType.Date: return 'D';
				case DbaseFieldType.Numeric: return 'N';
				case DbaseFieldType.Logical: return 'L';
				case DbaseFieldType.Memo: return 'M';
				case DbaseFieldType.Timestamp: return '@';
				case DbaseFieldType.Long: return 'l';
				case DbaseFieldType.Autoincrement: return '+';
				case DbaseFieldType.Float: return 'F';
				case DbaseFieldType.Double: return 'O';
				case DbaseFieldType.Ole: return 'G';
				default: throw new NotSupportedException(fieldType.ToString());
			}
		}

		/// <summary>
		/// The value as exactly FieldLength bytes: text left-aligned, numbers right-aligned, both
		/// padded with spaces; a null value is all spaces.
		/// </summary>
		private static byte[] FormatValue(DbaseField field, object value, Encoding encoding)
		{
			int length = field.FieldLength;
			byte[] result = new byte[length];
			for (int i = 0; i < length; i++)
				result[i] = (byte)' ';
			if (value == null)
				return result;

			string text;
			bool rightAligned = false;
			switch (field.FieldType)
			{
				case DbaseFieldType.Character:
					byte[] textBytes = encoding.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
					Array.Copy(textBytes, result, Math.Min(length, textBytes.Length));
					return result;
				case DbaseFieldType.Date:
					text = Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
					break;
				case DbaseFieldType.Logical:
					text = Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? "T" : "F";
					break;
				case DbaseFieldType.Numeric:
				case DbaseFieldType.Float:
				case DbaseFieldType.Double:
					text = FormatNumber(Convert.ToDouble(value, CultureInfo.InvariantCulture), field.DecimalCount, length, field.Name);
					rightAligned = true;
					break;
				case DbaseFieldType.Long:
				case DbaseFieldType.Autoincrement:
					text = Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
					rightAligned = true;
					break;
				default:
					// Binary, memo, OLE and timestamp values are not written.
					return result;
			}

			if (text.Length > length)
			{
				throw new ArgumentException(string.Format(
					CultureInfo.InvariantCulture, "The value '{0}' does not fit into field '{1}' of length {2}.", text, field.Name, length));
			}
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			Array.Copy(bytes, 0, result, rightAligned ? length - bytes.Length : 0, bytes.Length);
			return result;
		}

		/// <summary>
		/// Writes the number with the field's decimal count, dropping decimals while the text is
		/// longer than the field.
		/// </summary>
		private static string FormatNumber(double value, int decimalCount, int length, string fieldName)
		{
			for (int decimals = Math.Max(0, decimalCount); decimals >= 0; decimals--)
			{
				string text = value.ToString("F" + decimals.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
				if (text.Length <= length)
					return text;
			}
			throw new ArgumentException(string.Format(
				CultureInfo.InvariantCulture, "The value {0} does not fit into field '{1}' of length {2}.", value, fieldName, length));
		}
	}
}
