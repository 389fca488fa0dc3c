/*
 * Reads and writes the six-number text sidecar that places a bitmap in map coordinates: pixel
 * sizes, two rotation terms and the X/Y coordinate pair. A caller can first use
 * ListPossibleWorldFileNames to derive the sidecar path from a bitmap path, then construct the
 * object with that path. Load fills the properties from the file through an IFileSystem, and Save
 * writes them back in the same line order, so a saved file loads unchanged.
 */
using Valtenor.Common.FileSystem;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Valtenor.Geometry.Rasters
{
    /// <summary>
    /// Reference: http://en.wikipedia.org/wiki/World_file.
    /// </summary>
    public class WorldFile : IBitmapGeoreferenceSidecarFile
    {
        /// <summary>
        /// Fixed at construction and used as the path by both Load and Save.
        /// </summary>
        private string fileName;
        private double pixelSizeX;
        private double pixelSizeY;
        private double axisXRotation;
        private double axisYRotation;
        /// <summary>
        /// Stays null until Load runs or a caller sets Coordinates.
        /// </summary>
        private IPointD2 coordinates;

        public WorldFile(string fileName)
        {
            this.fileName = fileName;
        }

        public double AxisXRotation
        {
            get { return axisXRotation; }
            set { axisXRotation = value; }
        }

        public double AxisYRotation
        {
            get { return axisYRotation; }
            set { axisYRotation = value; }
        }

        public IPointD2 Coordinates
        {
            get { return coordinates; }
            set { coordinates = value; }
        }

        public double PixelSizeX
        {
            get { return pixelSizeX; }
            set { pixelSizeX = value; }
        }

        public double PixelSizeY
        {
            get { return pixelSizeY; }
            set { pixelSizeY = value; }
        }

        /// <summary>
        /// Returns the world file name for the bitmap file:
        /// the first and third letter of the bitmap file extension + "w" (e.g. .jgw, .pgw, .tfw).
        /// </summary>
        public static IList<string> ListPossibleWorldFileNames(string bitmapFileName)
        {
            // Holds extensions first; the loop below turns each one into a full path.
            List<string> result = new List<string>();

            string extension = Path.GetExtension(bitmapFileName);
            if (string.IsNullOrEmpty(extension))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "Bitmap file name '{0}' does not have a file extension.", bitmapFileName));
            }
            // Path.GetExtension keeps the leading dot, so ".tif" (length 4) passes, while ".ai" is
            // rejected because index 3 would not exist.
            if(extension.Length < 4)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "Bitmap file name extension '{0}' not supported for georeferencing.", extension));
            }

            // Takes the first and third characters after the dot, so ".tif" and ".tiff" both give
            // ".tfw", and ".png" gives ".pgw".
            string standardWorldFileExtension = string.Format(CultureInfo.InvariantCulture,
                    ".{0}{1}w", extension[1], extension[3]);

            result.Add(standardWorldFileExtension);

            // Replaces only the extension, so "maps/a.tif" becomes "maps/a.tfw" and the directory
            // is kept.
            for (int i = 0; i < result.Count; i++)
            {
                result[i] = Path.ChangeExtension(bitmapFileName, result[i]);
            }

            return result;
        }

        public void Load(IFileSystem fileSystem)
        {
            using (Stream stream = fileSystem.OpenFileToRead(fileName))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    // The reading order must match the writing order in Save. A file with fewer
                    // than six lines makes ReadLine return null, and double.Parse then throws.
                    PixelSizeX = double.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    AxisXRotation = double.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    AxisYRotation = double.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    PixelSizeY = double.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    // A new point is built on each load instead of mutating the current
                    // Coordinates.
                    PointD2 c = new PointD2();
                    c.X = double.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    c.Y = double.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                    Coordinates = c;
                }
            }
        }

        public void Save(IFileSystem fileSystem, IList<string> generatedFilesList)
        {
            using (Stream stream = fileSystem.OpenFileToWrite(fileName))
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.WriteLine(PixelSizeX.ToString(CultureInfo.InvariantCulture));
                    writer.WriteLine(AxisXRotation.ToString(CultureInfo.InvariantCulture));
                    writer.WriteLine(AxisYRotation.ToString(CultureInfo.InvariantCulture));
                    writer.WriteLine(PixelSizeY.ToString(CultureInfo.InvariantCulture));
                    writer.WriteLine(Coordinates.X.ToString(CultureInfo.InvariantCulture));
                    writer.WriteLine(Coordinates.Y.ToString(CultureInfo.InvariantCulture));
                }
            }

            // The name is added only after the streams close without an exception, so the list
            // records only files that were fully written.
            if (generatedFilesList != null)
            {
                generatedFilesList.Add(fileName);
            }
        }
    }
}
