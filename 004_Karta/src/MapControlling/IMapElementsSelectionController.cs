/*
 * Receives selection input: several elements picked at once, one element touched, or nothing
 * touched, each with the active key modifiers.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Karta.MapControlling
{
    public interface IMapElementsSelectionController
    {
        #region Functions

        void MapElementsMassSelected(IList<ITouchableMapElement> mapElements, Keys keyModifiers);

        void MapElementTouched(ITouchableMapElement mapElement, Keys keyModifiers);
        
        void NothingTouched(Keys keyModifiers);
        
        #endregion
    }
}
