/*
 * Sidecar file for a georeferenced bitmap. It holds a KML document and saves it next to the
 * bitmap. Set KmlDocument before calling Save, because Save writes whatever the property holds.
 */
using System.Collections.Generic;
using System.IO;

using Valtenor.Common.FileSystem;
using Valtenor.Geometry.ExternalFormats.Google;

namespace Valtenor.Geometry.Rasters
{
    public class KmlGeoreferenceFile : IBitmapGeoreferenceSidecarFile
    {
        private readonly string bitmapFileName;
        private IKmlDocument kmlDocument;

        public KmlGeoreferenceFile(string bitmapFileName)
        {
            this.bitmapFileName = bitmapFileName;
        }

        public IKmlDocument KmlDocument
        {
            get { return kmlDocument; }
            set { kmlDocument = value; }
        }

        #region IBitmapGeoreferenceSidecarFile Members

        public void Save(IFileSystem fileSystem, IList<string> generatedFilesList)
        {
            IKmlWriter writer = new KmlXmlWriter(fileSystem);
            // Swaps the extension of the bitmap path, so "maps/area.png" becomes "maps/area.kml".
            // A path with no extension gets ".kml" appended.
            var kmlFileName = Path.ChangeExtension(bitmapFileName, ".kml");
            writer.Write(kmlDocument, kmlFileName);

            // The list is optional: a null list skips recording the written file name.
            if (generatedFilesList != null)
            {
                generatedFilesList.Add(kmlFileName);
            }
        }

        #endregion
    }
}
