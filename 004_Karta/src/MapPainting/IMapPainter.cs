/*
 * Contract for painting a map onto a painter under given settings, also receiving the touchable
 * map areas; marked with the ThreadSafe attribute.
 */
using Valtenor.Common.GoodPolicies;
using Karta.MapControlling;
using Karta.Painting;

namespace Karta.MapPainting
{
    [ThreadSafe]
    public interface IMapPainter
    {
        void PaintMap(IMap map, IPainter painter, ITouchableMapAreas touchableMapAreas,
            MapRenderingSettings settings);
    }
}
