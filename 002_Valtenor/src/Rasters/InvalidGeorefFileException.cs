/*
 * Thrown by the bitmap raster loader when a georef sidecar lacks an element or holds a bad value;
 * it passes the format name "georef" to its base.
 */
using System;
using Valtenor.Common.Misc;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Rasters
{
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
	public class InvalidGeorefFileException : InvalidFileFormatException
	{
		public InvalidGeorefFileException(string message) : base("georef", message)
		{
		}
	}
}
