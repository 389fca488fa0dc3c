/*
 * A mutable holder for the rendering options and polygon simplification tolerance of a render
 * pass, set through the constructor or the properties. The parameterless constructor leaves both
 * at their default values.
 */
namespace Karta
{
public class MapRenderingSettings
 {
public MapRenderingSettings()
 {
}

public MapRenderingSettings( MapRenderingOptions options, double polygonSimplificationTolerance )
 {
this.options = options;
this.polygonSimplificationTolerance = polygonSimplificationTolerance;
}

public MapRenderingOptions Options
 {
get { return options; }
set { options = value; }
}
public double PolygonSimplificationTolerance
 {
get { return polygonSimplificationTolerance; }
set { polygonSimplificationTolerance = value; }
}
private MapRenderingOptions options;
private double polygonSimplificationTolerance;
}
}
