/*
 * An exception that carries a DemErrorType along with its message and optional inner exception.
 * The type survives serialization because GetObjectData stores it as an int under "errorType", and
 * the serialization constructor reads it back from that key.
 */
using System;
using System.Runtime.Serialization;

namespace Valtenor.DemLibrary
{
	/// <summary>
	/// Raised when DEM data cannot be provided; ErrorType tells why.
	/// </summary>
	[Serializable]
	public class DemException : Exception
	{
		private readonly DemErrorType errorType;

		public DemException(string message, DemErrorType errorType)
			: base(message)
		{
			this.errorType = errorType;
		}

		public DemException(string message, DemErrorType errorType, Exception innerException)
			: base(message, innerException)
		{
			this.errorType = errorType;
		}

		protected DemException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The key and the int cast must match what GetObjectData writes, or deserializing
			// throws.
			errorType = (DemErrorType)info.GetInt32("errorType");
		}

		public DemErrorType ErrorType
		{
			get { return errorType; }
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("errorType", (int)errorType);
		}
	}
}
