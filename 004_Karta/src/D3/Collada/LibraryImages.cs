/*
 * Library specialised to ColladaImage items, adding no members of its own.
 */
namespace Karta.D3.Collada
{
    public class LibraryImages : Library<ColladaImage>
    {
    }
}
