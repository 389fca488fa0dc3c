using System;
using Valtenor.Cartography.Printing;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;

namespace Valtenor.MapProjections
{
  /// <summary>
  /// The map area to print, defined either by a fixed map rectangle or by paper, scale and centre.
  /// </summary>
  public interface IPrintingBounds
  {
    Bounds2 MapBounds { get; }
    double? MapScale { get; }
    Paper Paper { get; }
    PrintingBoundsDefinitionMode DefinitionMode { get; }
    /// <summary>
    /// The map rectangle in the view coordinates of the main projection.
    /// </summary>
    Bounds2 ViewRectangle { get; }
    IGeometryBounds GeoBounds { get; }
    IPointD2 MapCenter { get; }

    event EventHandler PrintingBoundsChanged;

    bool BreakIntoPages(ITaskExecutionContext taskExecutionContext, Paper forPaper, double mapScale, double overlapFactor, Func<int, int, bool> pageBreaksFilter, Action<int, int, IPrintingBounds> pageAction);
    void ChangeDefinitionMode(PrintingBoundsDefinitionMode definitionMode);
    void ChangeMapScale(double mapScale);
    void ChangePaper(Paper paper);
    /// <summary>
    /// Moves the given edges (view coordinates); null edges stay where they are.
    /// </summary>
    void ChangePrintingBoundsUsingViewBounds(float? minX, float? minY, float? maxX, float? maxY);
    IPrintingBounds Clone();
    PrintingProjectionData ConstructPrintingProjection(float? width, float? height, double? zoom, double? mapScale, float renderingScale);
    void MoveMapCenter(IPointD2 mapCenter);
    void SetBoundsDefinition(string boundsDefinition);
  }
}
