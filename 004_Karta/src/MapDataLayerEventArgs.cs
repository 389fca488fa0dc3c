using System;

namespace Karta
{
/// <summary>
/// Event arguments carrying a map data layer.
/// </summary>
public class MapDataLayerEventArgs : EventArgs
 {
/// <summary>
/// Constructor
/// </summary>
/// <param name="layer">the map data layer</param>
public MapDataLayerEventArgs( IMapDataLayer layer )
 {
// The layer is stored as given, and null is not rejected.
m_Layer = layer;
}

/// <summary>
/// Private variable of the property Layer
/// </summary>
private IMapDataLayer m_Layer;
/// <summary>
/// The object layer
/// </summary>
public IMapDataLayer Layer
 {
get{ return m_Layer; }
}

}
}  
