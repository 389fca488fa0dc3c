/*
 * Library specialised to Geometry items, adding no members of its own.
 */
namespace Karta.D3.Collada
{
    public class LibraryGeometries : Library<Geometry>
    {
    }
}
