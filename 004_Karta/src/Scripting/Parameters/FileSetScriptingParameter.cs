/*
 * Scripting parameter carrying a FileSet value; it starts with an empty set, and ResetValue
 * installs a fresh empty one.
 */
using System;
using Valtenor.Common.Commands;
using Valtenor.Common.FileSystem;

namespace Karta.Scripting.Parameters
{
	public class FileSetScriptingParameter : IScriptingParameter
	{
		public Type BoundToArgumentType
		{
			get { return typeof(FileSet); }
		}

		public string HumanReadableDescription
		{
			get { return "file set"; }
		}

		public bool IsExplicitlySet
		{
			// The field is never null after construction or a reset, so this is true unless
			// SetValue was given null.
			get { return value != null; }
		}

		public FileSet FileSet
		{
			get { return value; }
		}

		public object FetchValue()
		{
			return value;
		}

		public void ResetValue()
		{
			this.value = new FileSet();
		}

		public void SetValue(object value)
		{
			this.value = (FileSet)value;
		}

		private FileSet value = new FileSet();
	}
}
