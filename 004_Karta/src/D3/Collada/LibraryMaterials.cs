/*
 * Library specialised to Material items, adding no members of its own.
 */
namespace Karta.D3.Collada
{
    public class LibraryMaterials : Library<Material>
    {
    }
}
