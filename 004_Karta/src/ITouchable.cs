/*
 * Hit testing on the map: finds the touchable element that stands for a given object, and fills
 * FindTouchedMapElementsData with the elements touched under a projection.
 */
using System.Diagnostics.CodeAnalysis;
using Valtenor.MapProjections;

namespace Karta
{
    public interface ITouchable
    {
        #region Interface

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "obj")]
        ITouchableMapElement FindMapElementRepresentingObject(object obj);

        void FindTouchedElements(FindTouchedMapElementsData data, IMapProjectionSystem mapProjection);

        #endregion
    }
}
