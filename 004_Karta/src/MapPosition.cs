/*
 * A mutable map position made of X and Y coordinates plus a zoom level, set through the
 * constructor or the properties.
 */
namespace Karta
{
public class MapPosition
 {
public MapPosition()
 {   
}

public MapPosition(double x, double y, double zoom)
 {
this.x = x;
this.y = y;
this.zoom = zoom;
}

public double X
 {
get { return x; }
set { x = value; }
}
public double Y
 {
get { return y; }
set { y = value; }
}
public double Zoom
 {
get { return zoom; }
set { zoom = value; }
}

private double x;
private double y;
private double zoom;
}

}
