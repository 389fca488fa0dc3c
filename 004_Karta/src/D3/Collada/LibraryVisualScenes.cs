/*
 * Library specialised to VisualScene items, adding no members of its own.
 */
namespace Karta.D3.Collada
{
    public class LibraryVisualScenes : Library<VisualScene>
    {
    }
}
