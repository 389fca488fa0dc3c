using System;
using System.Runtime.Serialization;

namespace Karta.MapLabeling.Formatting
{
	/// <summary>
	/// Thrown when a label definition cannot be turned into text or is used wrongly, such as a
	/// label function called with wrong arguments or an unknown function.
	/// </summary>
	[Serializable]
	public class LabelDefinitionProcessingException : Exception
	{
		public LabelDefinitionProcessingException()
		{
		}

		public LabelDefinitionProcessingException(string message) : base(message)
		{
		}

		public LabelDefinitionProcessingException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected LabelDefinitionProcessingException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
