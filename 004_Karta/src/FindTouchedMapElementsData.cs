/*
 * Holds a hit-test request at pixel point (X, Y) with a maximum distance, and collects the touched
 * elements found near it. The squared maximum is computed once in the constructor, which matches
 * the squared distances stored on each TouchedMapElement.
 */
using System.Collections.Generic;

namespace Karta
{
/// <summary>
/// Represents input arguments to a request to find touched map elements, as well as map elements already found.
/// </summary>
public class FindTouchedMapElementsData
 {
private float maxDistanceInPixels;
private float squareMaxDistanceInPixels;
private List<TouchedMapElement> touchedElements = new List<TouchedMapElement>();
private int x;
private int y;

public FindTouchedMapElementsData( int x, int y, float maxDistanceInPixels )
 {
this.maxDistanceInPixels = maxDistanceInPixels;
this.x = x;
this.y = y;
this.squareMaxDistanceInPixels = maxDistanceInPixels * maxDistanceInPixels;
}

public float MaxDistanceInPixels
 {
get { return maxDistanceInPixels; }
}
public float SquareMaxDistanceInPixels
 {
get { return squareMaxDistanceInPixels; }
}
public IList<TouchedMapElement> TouchedElements
 {
get { return touchedElements; }
}
public int X
 {
get { return x; }
}
public int Y
 {
get { return y; }
}

public void SortTouchedElementsByDistance()
 {
// This sorts ascending by SquareDistance, so the nearest element comes first. List.Sort is
// unstable, so equal distances may change order.
touchedElements.Sort( ( a, b ) => a.SquareDistance.CompareTo( b.SquareDistance ) );
}
}

}
