/*
 * Exports a map to a bitmap file, returns the raster, and reports the names of the files it wrote
 * through an out list.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.MapProjections;
using Valtenor.Rasters;

namespace Karta.Services {
    public interface IMapBitmapExporter {
        /// <summary>
        /// MessageId 5# points the CA1021 suppression at the zero-based sixth parameter,
        /// generatedFiles, counting fileName as 0.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "5#")]
        IBitmapRaster Export(string fileName, IMap map, PrintingProjectionData printingProjectionData, BitmapFileSaveSettings bitmapSaveSettings, MapBitmapExportingSettings exportSettings, out IList<string> generatedFiles);
    }
}
