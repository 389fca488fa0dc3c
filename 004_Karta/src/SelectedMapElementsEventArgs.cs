using System;
using System.Collections.Generic;

namespace Karta
{
/// <summary>
/// Event arguments for selecting items in a KartaMap that have phisical representation on the map.
/// </summary>
public class SelectedMapElementsEventArgs : EventArgs
 {
/// <summary>
/// Always holds exactly one element, the one passed to the constructor, even though it is exposed
/// as a list.
/// </summary>
private readonly List<ITouchableMapElement> mapElements = new List<ITouchableMapElement>();

public SelectedMapElementsEventArgs(ITouchableMapElement element)
 {
mapElements.Add(element);
}

public IList<ITouchableMapElement> MapElements
 {
get { return mapElements; }
}
}
}
