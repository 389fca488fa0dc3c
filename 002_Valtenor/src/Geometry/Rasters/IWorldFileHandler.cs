/*
 * Contract that builds a world file name from a bitmap file name and looks up a world file for a
 * bitmap.
 */
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.FileSystem;
using Valtenor.Rasters;

namespace Valtenor.Geometry.Rasters
{
	public interface IWorldFileHandler
	{
		string ConstructWorldFileName( string bitmapFileName );
		string FindWorldFile( string bitmapFileName );
	}
}
