/*
 * Holds what a render pass needs: the map projection with its observer and viewport, label
 * placement and text services, user settings, and per-pass state. One constructor builds it from
 * an IMap and takes that map's projection; the other takes a projection alone. State for each pass
 * is set by PrepareForRendering. SetCurrentSlot is then called as slots are painted, and it begins
 * a new painter layer whenever the painting cycle changes. ReleaseRenderingResources drops the
 * painter and the touchable areas afterwards. The Python error count and the painting-cycle names
 * are reset at each preparation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Cartography;
using Valtenor.Common.Props;
using Valtenor.Geometry.MapLabeling.Toponymy;
using Valtenor.MapProjections;
using Valtenor.Common.FileSystem;
using Valtenor.OsmLibrary.Properties;
using Karta.DefaultMapping;
using Karta.MapLabeling;
using Karta.MapLabeling.Formatting;
using Karta.Painting;
using Karta.MapControlling;

namespace Karta
{

public class MapRenderingContext : IMapRenderingContext, IZoomValueEvaluationContext
 {
private IMap map;
private readonly IMapProjectionSystem mapProjection;
private IPainter painter;
private MapRenderingSettings mapRenderingSettings;
private MapPaintingSlot currentSlot;
private ILineFeatureLabelPlacementAlgorithm lineFeatureLabelPlacementAlgorithm;
private ILabelProcessingContext labelProcessingContext;
private int pythonErrorsCount;
private double referenceValue;
private ITextAbbreviationExpert textAbbreviationExpert;
private ITextFormatter textFormatter;
private readonly ITextFormatterFactory textFormatterFactory;
private ITouchableMapAreas touchableMapAreas;
private readonly IUserSettings userSettings;
private readonly IApplicationInfo applicationInfo;
private int paintEventId;


   public MapRenderingContext(IMap map,
                              ILineFeatureLabelPlacementAlgorithm lineFeatureLabelPlacementAlgorithm,
                              ILabelProcessingContext labelProcessingContext,
                              ITextAbbreviationExpert textAbbreviationExpert,
                              ITextFormatter textFormatter,
                              ITextFormatterFactory textFormatterFactory,
                              IUserSettings userSettings, 
                              IApplicationInfo applicationInfo )
 {
if ( map == null )
throw new ArgumentNullException( "map" );

if ( lineFeatureLabelPlacementAlgorithm == null )
throw new ArgumentNullException( "lineFeatureLabelPlacementAlgorithm" );

this.map = map;
// The projection is captured once here, so a later change to map.MapProjection is not seen by this
// context.
mapProjection = map.MapProjection;
this.lineFeatureLabelPlacementAlgorithm = lineFeatureLabelPlacementAlgorithm;
this.labelProcessingContext = labelProcessingContext;
this.textAbbreviationExpert = textAbbreviationExpert;
this.textFormatter = textFormatter;
this.textFormatterFactory = textFormatterFactory;
this.userSettings = userSettings;
this.applicationInfo = applicationInfo;
}

   /// <summary>
   /// Builds a context without a map. Map stays null, and no text formatter factory is taken, so
   /// both of those properties return null.
   /// </summary>
   public MapRenderingContext( IMapProjectionSystem mapProjection,
                              ILineFeatureLabelPlacementAlgorithm lineFeatureLabelPlacementAlgorithm,
                              ILabelProcessingContext labelProcessingContext,
                              ITextAbbreviationExpert textAbbreviationExpert,
                              ITextFormatter textFormatter,
                              IUserSettings userSettings, 
                              IApplicationInfo applicationInfo )
 {
if ( mapProjection == null )
throw new ArgumentNullException( "mapProjection" );

if ( lineFeatureLabelPlacementAlgorithm == null )
throw new ArgumentNullException( "lineFeatureLabelPlacementAlgorithm" );

this.mapProjection = mapProjection;
this.lineFeatureLabelPlacementAlgorithm = lineFeatureLabelPlacementAlgorithm;
this.labelProcessingContext = labelProcessingContext;
this.textAbbreviationExpert = textAbbreviationExpert;
this.textFormatter = textFormatter;
this.userSettings = userSettings;
this.applicationInfo = applicationInfo;
}

public double CurrentZoom
 {
// This is computed from the projection's observer on every read and is not cached.
get { return MapObserverExtensions.GetZoom( mapProjection.Observer ); }
}
public double ReferenceValue
 {
get { return referenceValue; }
}
public int PaintEventId
 {
get { return paintEventId; }
}
private int maxDegreeOfParallelism = -1;
public int MaxDegreeOfParallelism
 {
get { return maxDegreeOfParallelism; }
set { maxDegreeOfParallelism = value; }
}
public MapPaintingSlot CurrentSlot
 {
get { return currentSlot; }
}
public ILabelProcessingContext LabelProcessingContext
 {
get { return labelProcessingContext; }
}
public ILineFeatureLabelPlacementAlgorithm LineFeatureLabelPlacementAlgorithm
 {
get { return lineFeatureLabelPlacementAlgorithm; }
}

public IMap Map
 {
get { return map; }
}
public IMapObserver Observer
 {
get { return mapProjection.Observer; }
}
public IMapViewport Viewport
 {
get { return mapProjection.Viewport; }
}
public IMapProjectionSystem MapProjection
 {
get { return mapProjection; }
}
public IPainter Painter
 {
get { return painter; }
}

public MapRenderingSettings MapRenderingSettings
 {
get { return mapRenderingSettings; }
}

/// <summary>
/// Maps a painting-cycle index to the layer name passed to painter.BeginLayer. Cycles missing from
/// it get "Layer N".
/// </summary>
private Dictionary<int, string> paintingCyclesNames = new Dictionary<int, string>();
public int PythonErrorsCount
 {
get { return pythonErrorsCount; }
}
public bool IsMono
 {
get { return applicationInfo.IsMono; }
}

public ITextAbbreviationExpert TextAbbreviationExpert
 {
get { return textAbbreviationExpert; }
}
public ITextFormatter TextFormatter
 {
get { return textFormatter; }
}
public ITextFormatterFactory TextFormatterFactory
 {
get { return textFormatterFactory; }
}
public ITouchableMapAreas TouchableMapAreas
 {
get { return touchableMapAreas; }
}
public IUserSettings UserSettings
 {
get { return userSettings; }
}

/// <summary>
/// Must be called before SetCurrentSlot, because that method calls painter.BeginLayer. It resets
/// per-pass state so the context can be reused for each paint event.
/// </summary>
public void PrepareForRendering( IPainter painter, ITouchableMapAreas touchableMapAreas, MapRenderingSettings mapRenderingSettings, int paintEventId )
 {
this.painter = painter;
this.touchableMapAreas = touchableMapAreas;
this.mapRenderingSettings = mapRenderingSettings;
this.pythonErrorsCount = 0;
// A null slot ensures that the first SetCurrentSlot call of the pass opens a layer.
this.currentSlot = null;
// This clears the cycle names, so SetPaintingCyclesNames must come after this call for its names
// to be used by SetCurrentSlot.
this.paintingCyclesNames.Clear();
this.paintEventId = paintEventId;
}

public void IncrementPythonErrorsCount()
 {
++pythonErrorsCount;
}
/// <summary>
/// Drops the references to the painter and the touchable areas after a pass. The settings, slot and
/// error count are kept until the next PrepareForRendering.
/// </summary>
public void ReleaseRenderingResources()
 {
painter = null;
touchableMapAreas = null;
}

public void SetCurrentSlot(MapPaintingSlot slot)
 {
// A layer is begun only when the cycle differs from the previous slot's cycle. Slots with cycles
// 0, 0, 1 open layers for 0 and 1 only, and going back to 0 afterwards opens a new layer again.
if ( currentSlot == null || slot.PaintingCycle != currentSlot.PaintingCycle )
 {
int cycleIndex = slot.PaintingCycle;

string cycleName;

if ( paintingCyclesNames.ContainsKey( cycleIndex ) )
 {
cycleName = paintingCyclesNames[ cycleIndex ];
}
else
 {
// This is the fallback name; for example, cycle 3 gives "Layer 3".
cycleName = string.Format( CultureInfo.InvariantCulture, "Layer {0}", cycleIndex );
}

painter.BeginLayer( cycleName );
}
currentSlot = slot;
}

public void SetPaintingCyclesNames( IEnumerable<KeyValuePair<int, string>> paintingCyclesNames )
 {
this.paintingCyclesNames.Clear();
foreach( KeyValuePair<int,string> pair in paintingCyclesNames )
 {
// Add throws ArgumentException on a duplicate key, which leaves the dictionary partly filled after
// the earlier Clear.
this.paintingCyclesNames.Add( pair.Key, pair.Value );
}
}

public void SetReferenceValue( double value )
 {
referenceValue = value;
}
}

}
