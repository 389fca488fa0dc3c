/*
 * Library specialised to Effect items, adding no members of its own.
 */
namespace Karta.D3.Collada
{
    public class LibraryEffects : Library<Effect>
    {
    }
}
