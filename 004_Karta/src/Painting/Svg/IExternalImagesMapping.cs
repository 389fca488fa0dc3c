/*
 * Maps source image files into a destination directory given to Initialize, lists the external
 * images used, and gives a source file's full destination path.
 */
using System.Collections.Generic;

namespace Karta.Painting.Svg
{
    public interface IExternalImagesMapping
    {
        ICollection<string> ExternalImagesUsed
        {
            get;
        }

        void Initialize(string destinationDir);

        string MapExternalImage(string fileName);
        
        string GetMappingDestinationFullPath(string sourceFileName);
    }
}
