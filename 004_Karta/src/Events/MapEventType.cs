/*
 * Map event kinds; RedrawMap is the only value.
 */
namespace Karta.Events
{
    public enum MapEventType
    {
        RedrawMap
    }
}
