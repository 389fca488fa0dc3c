using Valtenor.Imaging;

namespace Valtenor.Geometry.Rasters
{
    /// <summary>
    /// A bitmap known by its file name and loaded on first use: Bitmap stays null until a bitmap
    /// file loader loads the file and sets it.
    /// </summary>
    public class BitmapResource
    {
        private readonly string fileName;

        public BitmapResource(string fileName)
        {
            this.fileName = fileName;
        }

        public string FileName
        {
            get { return fileName; }
        }

        public IBitmap Bitmap { get; set; }
    }
}
