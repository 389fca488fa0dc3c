/*
 * Keeps the list of selected touchable map elements and raises an event after each select,
 * deselect or clear call. The list itself is returned by SelectedElements, so editing it directly
 * raises no event.
 */
using System;
using System.Collections.Generic;
using Valtenor.Cartography;

namespace Karta
{
public class SelectedMapElements : ISelectedMapElements
 {
private List<ITouchableMapElement> selectedElements = new List<ITouchableMapElement>();
public IList<ITouchableMapElement> SelectedElements
 {
get { return selectedElements; }
}

public event EventHandler<SelectedMapElementsEventArgs> ElementsSelected;
public event EventHandler<SelectedMapElementsEventArgs> ElementsDeselected;
public event EventHandler SelectionCleared;

#region ISelectedMapElements Members


public void Clear()
 {
selectedElements.Clear();
OnSelectionCleared();
}

public void DeselectElement( ITouchableMapElement element )
 {
// Removes every reference-equal entry. The deselected event is raised even if the element was not
// selected.
selectedElements.RemoveAll( e => e==element );
OnElementDeselected( element );
}

public bool IsElementSelected( IMapElement element )
 {
// The == operator on interface types compares references, so distinct objects that are equal in
// value do not match.
return selectedElements.Find( e => e==element ) != null;
}

public void SelectElement( ITouchableMapElement mapElement )
 {
// A duplicate selection is not added again, but ElementsSelected is still raised each time.
if ( !IsElementSelected( mapElement ) )
 {
selectedElements.Add( mapElement );
}

OnElementSelected( mapElement );
}
#endregion

private void OnElementDeselected(ITouchableMapElement element)
 {
if ( ElementsDeselected != null )
 {
SelectedMapElementsEventArgs e = new SelectedMapElementsEventArgs( element );
ElementsDeselected(this, e );
}
}
private void OnElementSelected(ITouchableMapElement element)
 {
if ( ElementsSelected != null )
 {
SelectedMapElementsEventArgs e = new SelectedMapElementsEventArgs( element );
ElementsSelected( this, e );
}
}
private void OnSelectionCleared()
{
if (SelectionCleared != null)
{
// Handlers receive null as the event arguments.
SelectionCleared(this, null);
}
}
}
}
