/*
 * Keeps the part of a Web Mercator map chosen for printing, in one of two modes. In FixedMapArea
 * the map bounds are given, and the scale and center are derived by fitting a private printing
 * navigator to them. In FixedPaperSize the paper, scale and center are given, and the bounds are
 * read back from what the navigator shows on a viewport sized to the paper. Both modes build a
 * private viewport, a copy of the main projection bound to it, and a navigator over that copy, so
 * one of the Set methods must run before ConstructPrintingProjection or
 * ChangePrintingBoundsUsingViewBounds. BreakIntoPages splits the bounds into an overlapping grid
 * of paper-sized copies, and the change methods raise PrintingBoundsChanged.
 */
namespace Karta.MapProjections.WebMercator {
	using System;

	using Valtenor.Cartography;
	using Valtenor.Cartography.Printing;
	using Valtenor.Common.Misc;
	using Valtenor.Common.Tasks;

	using Valtenor.Geometry;
	using Valtenor.MapProjections;

	public class WebMercatorPrintingBounds : IPrintingBounds {
		/// <summary>
		/// Main projection. View coordinates taken by the view-bounds methods and returned by
		/// ViewRectangle are in its viewport, and every printing or measuring projection is a copy
		/// of it.
		/// </summary>
		readonly WebMercatorProjection projection;

		public WebMercatorPrintingBounds(WebMercatorProjection projection) {
			this.projection = projection;
			this.paper = new Paper();
		}

		/// <summary>
		/// Area to print, in map coordinates of the main projection. It is given directly in
		/// FixedMapArea mode and derived from the navigator's visible bounds in FixedPaperSize
		/// mode.
		/// </summary>
		Bounds2 mapBounds;

		public Bounds2 MapBounds {
			get { return mapBounds; }
		}

		/// <summary>
		/// Null until bounds or a paper and scale are set. ChangeDefinitionMode reads its Value,
		/// which throws InvalidOperationException while it is still null.
		/// </summary>
		double? mapScale;

		public double? MapScale {
			get { return mapScale; }
		}

		Paper paper;

		public Paper Paper {
			get { return paper; }
		}

		PrintingBoundsDefinitionMode definitionMode;

		public PrintingBoundsDefinitionMode DefinitionMode {
			get { return definitionMode; }
		}

		/// <summary>
		/// Projects the two bounds corners through the main projection, giving the printing area in
		/// the view coordinates of the on-screen map.
		/// </summary>
		public Bounds2 ViewRectangle {
			get {
				var viewMin = projection.Project(mapBounds.MinPoint);
				var viewMax = projection.Project(mapBounds.MaxPoint);
				return new Bounds2(viewMin, viewMax);
			}
		}

		public IGeometryBounds GeoBounds {
			get {
				return new RectangularGeometryBounds(4326, MapBounds);
			}
		}

		/// <summary>
		/// Center passed to the last SetPaperAndMapScale, or read from the navigator after fitting
		/// bounds. FixedPaperSize operations reuse it when only the paper or scale changes.
		/// </summary>
		IPointD2 lastMapCenter;

		public IPointD2 MapCenter {
			get { return lastMapCenter; }
		}

		/// <summary>
		/// Works on a clone, so this object is not changed. It measures the bounds in millimeters
		/// at the requested scale and computes an overlapping page grid, which pageBreaksFilter can
		/// veto by returning false. It then hands pageAction one FixedPaperSize copy per page,
		/// column by column, and returns true after the last page; an aborted task stops it between
		/// pages with TaskAbortedException.
		/// </summary>
		public bool BreakIntoPages(
			ITaskExecutionContext taskExecutionContext,
			Paper forPaper,
			double mapScale,
			double overlapFactor,
			Func<int, int, bool> pageBreaksFilter,
			Action<int, int, IPrintingBounds> pageAction) {
			// The overlap is a fraction of the page size, and values above 0.25 are rejected.
			if (overlapFactor > 0.25) {
				throw new ArgumentOutOfRangeException("overlapFactor");
			}

			// First, we clone ourselves to avoid modifying this object.
			var selfClone = (WebMercatorPrintingBounds)Clone();

			// Then we have to construct a rough projection, so that we can
			// estimate the extents of the larger map.
			var tmpViewport = new VirtualMapViewport(100, 100);
			// The viewport size matters little here, because only the pixel distance between the
			// projected bounds corners is used; the viewport is resized to the whole grid further
			// down.
			var mapProjectionCopy = (WebMercatorProjection)projection.CreateCopy(tmpViewport);
			var navigator = mapProjectionCopy.CreateNavigator();
			navigator.SetMapScale(mapScale, HardcodedResolution);
			// The zoom reached at this scale is kept, so that every page can be reset to exactly
			// this zoom below.
			var zoom = mapProjectionCopy.Observer.GetZoom();
			navigator.CenterMapOnPoint(MapCenter);
			var boundsPointMin = mapProjectionCopy.Project(MapBounds.MinPoint);
			var boundsPointMax = mapProjectionCopy.Project(MapBounds.MaxPoint);

			// Converts pixels to millimeters. A distance of 1969 pixels gives 1000 × 1969 /
			// 3937.0079 ≈ 500 mm.
			var mapWidth = 1000 * Math.Abs(boundsPointMax.X - boundsPointMin.X) / DotsPerMeter;
			var mapHeight = 1000 * Math.Abs(boundsPointMax.Y - boundsPointMin.Y) / DotsPerMeter;

			// Let us apply the overlapping.
			var printableWidth = forPaper.PaperPrintingWidth * (1 - overlapFactor);
			var printableHeight = forPaper.PaperPrintingHeight * (1 - overlapFactor);
			// The first page contributes its full width W and each further page only W·(1 − o).
			// For 500 mm of map, W = 200 mm and o = 0.1, this gives ceil((500 − 20) / 180) = 3
			// pages.
			var pagesHorizontally = (int)Math.Ceiling((mapWidth - forPaper.PaperPrintingWidth * overlapFactor) / printableWidth);
			var pagesVertically = (int)Math.Ceiling((mapHeight - forPaper.PaperPrintingHeight * overlapFactor) / printableHeight);

			// Should the operation abort already at this stage?
			if (!pageBreaksFilter(pagesHorizontally, pagesVertically)) {
				return false;
			}

			// Now we can determine the width and height of the viewport for the whole printing bounds.
			mapWidth = (pagesHorizontally * printableWidth) + (forPaper.PaperPrintingWidth * overlapFactor);
			// The grid is usually larger than the bounds, so its size is recomputed from the page
			// count (3 × 180 + 20 = 560 mm in the example above). The temporary viewport is
			// resized to that many pixels before the page centers are unprojected through it.
			var mapHeightInMillimeters = (pagesVertically * printableHeight) + (forPaper.PaperPrintingHeight * overlapFactor);
			var wholeViewportWidth = (int)Math.Round(mapWidth / 1000 * DotsPerMeter);
			var wholeViewportHeight = (int)Math.Round(mapHeightInMillimeters / 1000 * DotsPerMeter);
			tmpViewport.Resize(wholeViewportWidth, wholeViewportHeight);

			// Iterate through pages.
			for (int col = 0; col < pagesHorizontally; col++) {
				for (int row = 0; row < pagesVertically; row++) {
					if (taskExecutionContext.ShouldAbort) {
						throw new TaskAbortedException();
					}
					// Page center in millimeters from the viewport origin. Pages start every W·(1
					// − o), so with W = 200 and o = 0.1 the first two columns are centered at 100
					// and 280 mm. The center is converted to pixels and unprojected to map
					// coordinates.
					var xCoord = (col * forPaper.PaperPrintingWidth * (1 - overlapFactor)) + (forPaper.PaperPrintingWidth / 2);
					var yCoord = (row * forPaper.PaperPrintingHeight * (1 - overlapFactor)) + (forPaper.PaperPrintingHeight / 2);
					var mainMapCenter = mapProjectionCopy.Unproject(new PointD2((xCoord / 1000) * DotsPerMeter, (yCoord / 1000) * DotsPerMeter));
					// Clone the printingBounds.
					var pageBounds = (WebMercatorPrintingBounds)selfClone.Clone();
					// Clone the paper object.
					var pagePaper = forPaper.Clone();
					// Now we set the paper and the map scale.
					pageBounds.SetPaperAndMapScale(pagePaper, mapScale, mainMapCenter);
					// To keep zoom in our printingBounds, we re-adjust the mapScale.
					var newMapScale = pageBounds.ConstructPrintingProjection(null, null, zoom, null, 1.0f).MapScale;
					pageBounds.SetPaperAndMapScale(pagePaper, newMapScale, mainMapCenter);
					// Execute the page export xaction.
					pageAction(col, row, pageBounds);
				}
			}
			return true;
		}

		public event EventHandler PrintingBoundsChanged;

		/// <summary>
		/// Switching to FixedPaperSize rebuilds the printing objects from the current paper, scale
		/// and center. Any other mode only changes the flag and keeps the existing objects.
		/// </summary>
		public void ChangeDefinitionMode(PrintingBoundsDefinitionMode definitionMode) {
			this.definitionMode = definitionMode;
			if (definitionMode == PrintingBoundsDefinitionMode.FixedPaperSize) {
				SetPaperAndMapScale(paper, mapScale.Value, lastMapCenter);
			}
			RaiseOnChangeEvent();
		}

		/// <summary>
		/// The scale, center and paper can be driven this way only in FixedPaperSize mode; the
		/// other modes throw NotSupportedException.
		/// </summary>
		public void ChangeMapScale(double mapScale) {
			if (definitionMode == PrintingBoundsDefinitionMode.FixedPaperSize) {
				SetPaperAndMapScale(paper, mapScale, lastMapCenter);
			} else {
				throw new NotSupportedException();
			}
		}

		public void ChangePaper(Paper paper) {
			if (definitionMode == PrintingBoundsDefinitionMode.FixedPaperSize) {
				SetPaperAndMapScale(paper, mapScale.Value, lastMapCenter);
			} else {
				// Outside FixedPaperSize mode the paper is only stored, and the bounds and scale
				// stay as they are.
				this.paper = paper;
				RaiseOnChangeEvent();
			}
		}

		/// <summary>
		/// Unprojects only the given edges through the main projection and keeps the others. View
		/// minY becomes MaxY and maxY becomes MinY, because the y axis is flipped between view and
		/// map. Unlike SetPrintingBoundsUsingViewBounds, it keeps the mode and refits the existing
		/// printing navigator, so a Set method must have run before.
		/// </summary>
		public void ChangePrintingBoundsUsingViewBounds(float? minX, float? minY, float? maxX, float? maxY) {
			if (minX.HasValue) {
				var point = projection.Unproject(new PointF2(minX.Value, 0));
				mapBounds.MinX = point.X;
			}
			if (maxX.HasValue) {
				var point = projection.Unproject(new PointF2(maxX.Value, 0));
				mapBounds.MaxX = point.X;
			}
			if (minY.HasValue) {
				var point = projection.Unproject(new PointF2(0, minY.Value));
				mapBounds.MaxY = point.Y;
			}
			if (maxY.HasValue) {
				var point = projection.Unproject(new PointF2(0, maxY.Value));
				mapBounds.MinY = point.Y;
			}
			this.printingNavigator.ZoomToArea(this.mapBounds, 1.0f);
			RefreshMapScaleAndCenterInfo();
			RaiseOnChangeEvent();
		}

		/// <summary>
		/// Only the mode is reset. Bounds, paper and scale remain, but ConstructPrintingProjection
		/// refuses to run until a Set method selects a mode again.
		/// </summary>
		public void Clear() {
			definitionMode = PrintingBoundsDefinitionMode.Undefined;
			RaiseOnChangeEvent();
		}

		/// <summary>
		/// Bounds, paper and center are cloned, but the printing viewport, projection and navigator
		/// are shared with the original. ConstructPrintingProjection and
		/// ChangePrintingBoundsUsingViewBounds change these shared objects in place;
		/// SetPaperAndMapScale and the bounds setters replace them with new ones.
		/// </summary>
		public IPrintingBounds Clone() {
			var clone = new WebMercatorPrintingBounds(this.projection);
			if (this.mapBounds != null) {
				clone.mapBounds = this.mapBounds.Clone();
			}
			clone.mapScale = this.mapScale;
			clone.paper = this.paper.Clone();
			clone.definitionMode = this.definitionMode;
			if (this.lastMapCenter != null) {
				clone.lastMapCenter = new PointD2(this.lastMapCenter);
			}
			clone.printingProjection = this.printingProjection;
			clone.printingViewport = this.printingViewport;
			clone.printingNavigator = this.printingNavigator;
			clone.gridCols = this.gridCols;
			clone.gridRows = this.gridRows;

			return clone;
		}

		/// <summary>
		/// If width or height is specified, then the map scale is computed (it is therefore fixed automatically).
		/// If zoom or map scale is specified, then its value is applied to the printing projection. Only one of those arguments can be set.
		/// </summary>
		public PrintingProjectionData ConstructPrintingProjection(float? width, float? height, double? zoom, double? mapScale, float renderingScale) {
			// In FixedMapArea mode, width, height, zoom and map scale are checked in that order
			// and the first one given drives the result, so zoom wins when both zoom and scale are
			// set; the viewport is then shrunk to the projected bounds. In FixedPaperSize mode the
			// viewport stays paper-sized and zoom, then scale, are applied, so a scale overrides a
			// zoom given with it. The returned data wraps the shared printing objects themselves.
			switch (this.definitionMode) {
				case PrintingBoundsDefinitionMode.Undefined:
					throw new InvalidOperationException("The printing bounds were not initialized.");
				case PrintingBoundsDefinitionMode.FixedMapArea:
					if (width.HasValue && height.HasValue) {
						throw new ArgumentException("You cannot specify both the width and the height of the viewport in the FixedMapArea mode.");
					} else if (width.HasValue) {
						if (zoom.HasValue) {
							throw new ArgumentException("You cannot specify both the width of the viewport and the zoom level.");
						}
						if (mapScale.HasValue) {
							throw new ArgumentException("You cannot specify both the width of the viewport and the map scale.");
						}
						// The oversized height leaves the width as the limiting side when fitting
						// the bounds; the viewport is then cut down to the bounds' projected size.
						this.printingViewport.Resize((float)width, 10000f);
						this.printingNavigator.ZoomToArea(this.mapBounds, 1.0f);
						ResizeViewportToFitMapBounds();
					} else if (height.HasValue) {
						if (zoom.HasValue) {
							throw new ArgumentException("You cannot specify both the height of the viewport and the zoom level.");
						}
						if (mapScale.HasValue) {
							throw new ArgumentException("You cannot specify both the height of the viewport and the map scale.");
						}
						// Likewise, a very wide viewport leaves the height as the limiting side.
						this.printingViewport.Resize(100000f, (float)height);
						this.printingNavigator.ZoomToArea(this.mapBounds, 1.0f);
						ResizeViewportToFitMapBounds();
					} else if (zoom.HasValue) {
						this.printingNavigator.SetZoom((double)zoom);
						ResizeViewportToFitMapBounds();
						// The zoom is applied again after the resize, so the returned navigator
						// carries the requested zoom.
						this.printingNavigator.SetZoom((double)zoom);
					} else if (mapScale.HasValue) {
						this.printingNavigator.SetMapScale(mapScale.Value, HardcodedResolution);
						ResizeViewportToFitMapBounds();
						this.printingNavigator.SetMapScale(mapScale.Value, HardcodedResolution);
					} else {
						throw new InvalidOperationException("You have to set one of the parameters in this mode.");
					}
					break;
				case PrintingBoundsDefinitionMode.FixedPaperSize:
					if (width.HasValue || height.HasValue) {
						throw new ArgumentException("You cannot specify the width or the height of the viewport in the FixedPaperSize mode.");
					}
					if (zoom.HasValue) {
						this.printingNavigator.SetZoom((double)zoom);
					}
					if (mapScale.HasValue) {
						this.printingNavigator.SetMapScale(mapScale.Value, HardcodedResolution);
					}
					break;
			}
			this.printingViewport.RenderingScale = renderingScale;
			return new PrintingProjectionData(this.printingProjection, this.printingViewport, this.printingNavigator, renderingScale);
		}

		/// <summary>
		/// Only valid in FixedPaperSize mode. The projection is rebuilt around the new center at
		/// the stored scale, and the bounds follow.
		/// </summary>
		public void MoveMapCenter(IPointD2 mapCenter) {
			if (definitionMode == PrintingBoundsDefinitionMode.FixedPaperSize) {
				SetPaperAndMapScale(paper, mapScale.Value, mapCenter);
			} else {
				throw new NotSupportedException();
			}
		}

		public void SetBoundsDefinition(string boundsDefinition) {
			mapBounds = Bounds2.Parse(boundsDefinition);
			// Each of the three bounds setters switches to FixedMapArea and refits a new printing
			// navigator to the new bounds.
			SetFixedMapAreaMode();
			RaiseOnChangeEvent();
		}

		public void SetBoundsUsingRectangularGeometryBounds(RectangularGeometryBounds geoBounds) {
			// Bounds in another SRID are rejected, because no conversion is done here.
			if (geoBounds.Srid != projection.CoordinateSrid) {
				throw Exceptions.InvalidOperation(
					"Different SRIDs: bounds uses {0} while projection uses {1}", geoBounds.Srid, projection.CoordinateSrid);
			}
			mapBounds = geoBounds.Bounds;
			SetFixedMapAreaMode();
			RaiseOnChangeEvent();
		}

		/// <summary>
		/// Puts the object into FixedPaperSize mode and rebuilds the printing objects. The viewport
		/// gets the paper's printing size in pixels (for example, 200 mm → round(0.2 × 3937.0079) =
		/// 787). The navigator is then centered and scaled, and the bounds become whatever that
		/// viewport shows. The paper is stored as passed, which is why BreakIntoPages gives each
		/// page its own clone.
		/// </summary>
		public void SetPaperAndMapScale(Paper paper, double mapScale, IPointD2 mapCenter) {
			this.paper = paper;
			this.definitionMode = PrintingBoundsDefinitionMode.FixedPaperSize;
			this.lastMapCenter = mapCenter;
			this.mapScale = mapScale;
			var width = (int)Math.Round(paper.PaperPrintingWidth / 1000 * DotsPerMeter);
			var height = (int)Math.Round(paper.PaperPrintingHeight / 1000 * DotsPerMeter);
			this.printingViewport = new VirtualMapViewport(width, height);
			this.printingProjection = this.projection.CreateCopy(this.printingViewport);
			this.printingNavigator = (WebMercatorNavigator)this.printingProjection.CreateNavigator();
			this.printingNavigator.CenterMapOnPoint(mapCenter);
			this.printingNavigator.SetMapScale(mapScale, HardcodedResolution);
			this.mapBounds = this.printingNavigator.VisibleMapBounds;
			RaiseOnChangeEvent();
		}

		/// <summary>
		/// All four edges are unprojected through the main projection, with the same y flip as in
		/// ChangePrintingBoundsUsingViewBounds, before the mode switches to FixedMapArea.
		/// </summary>
		public void SetPrintingBoundsUsingViewBounds(float minX, float minY, float maxX, float maxY) {
			mapBounds = new Bounds2();
			var point = projection.Unproject(new PointF2(minX, 0f));
			mapBounds.MinX = point.X;
			point = projection.Unproject(new PointF2(maxX, 0f));
			mapBounds.MaxX = point.X;
			point = projection.Unproject(new PointF2(0f, minY));
			mapBounds.MaxY = point.Y;
			point = projection.Unproject(new PointF2(0f, maxY));
			mapBounds.MinY = point.Y;
			SetFixedMapAreaMode();
			RaiseOnChangeEvent();
		}

		public string ToBoundsDefinition() {
			return mapBounds.ToString();
		}

		/// <summary>
		/// Fits a new 1000×1000 printing viewport to mapBounds and reads back the scale and center,
		/// so MapScale and MapCenter follow the bounds in this mode. mapBounds must already be set.
		/// </summary>
		void SetFixedMapAreaMode() {
			definitionMode = PrintingBoundsDefinitionMode.FixedMapArea;
			this.printingViewport = new VirtualMapViewport(1000f, 1000f);
			this.printingProjection = this.projection.CreateCopy(this.printingViewport);
			this.printingNavigator = (WebMercatorNavigator)this.printingProjection.CreateNavigator();
			this.printingNavigator.ZoomToArea(this.mapBounds, 1f);
			RefreshMapScaleAndCenterInfo();
		}

		/// <summary>
		/// Absolute differences keep the size positive, whichever corner projects to the larger
		/// coordinate.
		/// </summary>
		void ResizeViewportToFitMapBounds() {
			var point1 = this.printingProjection.Project(mapBounds.MinPoint);
			var point2 = this.printingProjection.Project(mapBounds.MaxPoint);
			this.printingViewport.Resize(Math.Abs(point2.X - point1.X), Math.Abs(point2.Y - point1.Y));
		}

		void RaiseOnChangeEvent() {
			if (PrintingBoundsChanged != null) {
				PrintingBoundsChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The scale is read at HardcodedResolution, the same value passed whenever a scale is set,
		/// so read and set scales agree.
		/// </summary>
		void RefreshMapScaleAndCenterInfo() {
			mapScale = printingNavigator.GetMapScale(HardcodedResolution);
			lastMapCenter = new PointD2(printingProjection.Observer.GetParameter<double>(WebMercatorProjectionParameters.CenterCoordX), printingProjection.Observer.GetParameter<double>(WebMercatorProjectionParameters.CenterCoordY));
		}

		/// <summary>
		/// DotsPerMeter equals 100 / 0.0254, which is this same resolution of 100 per inch
		/// expressed per meter.
		/// </summary>
		const double HardcodedResolution = 100;

		const double DotsPerMeter = 3937.0078740157483;

		VirtualMapViewport printingViewport;

		WebMercatorNavigator printingNavigator;

		IMapProjectionSystem printingProjection;

		int gridCols = 1;
		int gridRows = 1;
	}
}
