namespace Karta
{
/// <summary>
/// One hit from a touch search, with the squared distance used for ranking.
/// </summary>
public class TouchedMapElement
 {
private float squareDistance;
private ITouchableMapElement mapElement;

public TouchedMapElement( float squareDistance, ITouchableMapElement mapElement )
 {
this.squareDistance = squareDistance;
this.mapElement = mapElement;
}

/// <summary>
/// Returns the square of the distance between the test point and the closest point on the map element.
/// </summary>
public double SquareDistance
 {
// The value is stored as a float and widened to double here.
get { return squareDistance; }
}

/// <summary>
/// Returns the touched map element.
/// </summary>
public ITouchableMapElement MapElement
 {
get { return mapElement; }
}
}

}
