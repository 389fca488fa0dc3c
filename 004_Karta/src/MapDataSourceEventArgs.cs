using System;

namespace Karta
{
/// <summary>
/// Event arguments carrying a map data source.
/// </summary>
public class MapDataSourceEventArgs : EventArgs
 {
/// <summary>
/// Constructor
/// </summary>
/// <param name="dataSource">the map data source</param>
public MapDataSourceEventArgs( IMapDataSource dataSource )
 {
// The data source is stored as given, and null is not rejected; subscribers must handle a null
// DataSource.
m_DataSource = dataSource;
}

/// <summary>
/// Private variable of the property DataSource.
/// </summary>
private IMapDataSource m_DataSource;
/// <summary>
/// The data source object.
/// </summary>
public IMapDataSource DataSource
 {
get{ return m_DataSource; }
}

}
}  
