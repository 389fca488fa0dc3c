/*
 * Carries a map event's type, set at construction and changeable afterward.
 */
namespace Karta.Events
{
    public class MapEvent
    {
        public MapEvent(MapEventType eventType)
        {
            EventType = eventType;
        }

        public MapEventType EventType
        {
            get;
            set;
        }
    }
}
