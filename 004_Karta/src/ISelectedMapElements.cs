/*
 * Tracks the selected touchable elements, with select, deselect and clear operations and a
 * matching event for each; IsElementSelected accepts any IMapElement.
 */
using System;
using System.Collections.Generic;
using Valtenor.Cartography;

namespace Karta
{
    public interface ISelectedMapElements
    {
        IList<ITouchableMapElement> SelectedElements { get; }
        event EventHandler<SelectedMapElementsEventArgs> ElementsSelected;
        event EventHandler<SelectedMapElementsEventArgs> ElementsDeselected;
        event EventHandler SelectionCleared;

        void Clear();
        void DeselectElement(ITouchableMapElement element);
        bool IsElementSelected(IMapElement element);
        void SelectElement(ITouchableMapElement mapElement);
    }
}
