/*
 * Sidecar file contract that is saved through a file system abstraction, given a list of generated
 * file names.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.FileSystem;

namespace Valtenor.Geometry.Rasters
{
	public interface IBitmapGeoreferenceSidecarFile
	{
		void Save( IFileSystem fileSystem, IList<string> generatedFilesList );
	}
}
