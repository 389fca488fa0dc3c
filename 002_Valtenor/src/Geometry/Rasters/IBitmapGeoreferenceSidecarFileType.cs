/*
 * Factory contract that creates a georeference sidecar file for a bitmap raster.
 */
using System.Diagnostics.CodeAnalysis;
using Valtenor.Rasters;

namespace Valtenor.Geometry.Rasters
{
	public interface IBitmapGeoreferenceSidecarFileType
	{
		IBitmapGeoreferenceSidecarFile CreateSidecarFile( IBitmapRaster bitmap );
	}
}
