/*
 * Holds the main map; IsMainMapAssigned tells whether AssignMainMap has set one.
 */
namespace Karta.MapControlling
{
    public interface IMainMapContext
    {
        bool IsMainMapAssigned { get; }

        IMap MainMap { get; }

        void AssignMainMap(IMap map);
    }
}
