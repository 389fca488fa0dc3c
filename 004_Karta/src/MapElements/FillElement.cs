/*
 * Paints the area of a feature's polygons with a fill and an optional outline. Four factories
 * build an element from symbol data. They copy colors, hatches, textures and line settings from
 * the rendering properties into a PaintStyling and keep the border width and the opacities as
 * zoomable values. On each Paint, UpdateAndApplyStyle evaluates those values for the current
 * context, writes them into the style, opens a painter group and picks fill-only or fill-and-draw.
 * That operation is then used for every polygon of the feature. Multipolygons are sent to the
 * painter as one path of outer and inner rings, and other polygons as a single projected ring.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Properties;
using Valtenor.Cartography;
using Karta.RenderingRules;
using Karta.RenderingRules.PropertyTypes;
using Karta.Painting;

namespace Karta.MapElements
{
	public class FillElement : MapElementUsingSymbolData
	{
		/// <summary>
		/// The group name is the feature name plus " (fill)", so a feature named Lake gives "Lake
		/// (fill)". The second block of settings gives the area its border: pen width, color, dash,
		/// hatch, join and caps.
		/// </summary>
		public static FillElement CreateStandard(SymbolData symbolData)
		{
			String groupName = String.Format(CultureInfo.InvariantCulture, "{0} (fill)", symbolData.Feature.Name);

			FillElement el = new FillElement(symbolData, groupName);
			el.Style = new PaintStyling();
			// This None is replaced further down by the line-style rendering property, so the
			// border is drawn unless that property is itself None.
			el.Style.Set<DashStyle>("line-style", DashStyle.None);
			el.Style.Set<int>("fill-color", el.RenderingProperties.Get<int>("fill-color"));
			el.FillOpacity = el.RenderingProperties.Get<INumericZoomableValue>("fill-opacity");
			el.Style.Set<HatchStyle>("fill-hatch", el.RenderingProperties.Get<HatchStyle>("fill-hatch"));
			el.Style.Set<int>("fill-hatch-color", el.RenderingProperties.Get<int>("fill-hatch-color"));
			el.FillHatchSecondColorOpacity = el.RenderingProperties.Get<INumericZoomableValue>("fill-hatch-opacity");
			el.Style.Set<ResourceLocation>("fill-texture-image", el.RenderingProperties.Get<ResourceLocation>("fill-texture"));

			el.BorderWidth = el.RenderingProperties.Get<INumericZoomableValue>("line-width");
			el.Style.Set<int>("pen-color", el.RenderingProperties.Get<int>("line-color"));
			el.PenOpacity = el.RenderingProperties.Get<INumericZoomableValue>("line-opacity");
			el.Style.Set<DashStyle>("line-style", el.RenderingProperties.Get<DashStyle>("line-style"));
			el.Style.Set<HatchStyle>("line-hatch", el.RenderingProperties.Get<HatchStyle>("line-hatch"));
			el.Style.Set<int>("line-hatch-color", el.RenderingProperties.Get<int>("line-hatch-color"));
			el.lineHatchSecondColorOpacity = el.RenderingProperties.Get<INumericZoomableValue>("line-hatch-opacity");
			el.Style.Set<LineJoin>("line-join", el.RenderingProperties.Get<LineJoin>("line-join"));
			el.Style.Set<LineCap>("line-start-cap", el.RenderingProperties.Get<LineCap>("line-start-cap"));
			el.Style.Set<LineCap>("line-end-cap", el.RenderingProperties.Get<LineCap>("line-end-cap"));

			return el;
		}

		/// <summary>
		/// Only the fill color and fill opacity are set, taken from the map background properties.
		/// Because line-style is None, UpdateAndApplyStyle picks a fill-only operation and no
		/// border is drawn.
		/// </summary>
		public static FillElement CreateForMapBackground(SymbolData symbolData)
		{
			String groupName = String.Format(CultureInfo.InvariantCulture, "{0} (fill)", symbolData.Feature.Name);

			FillElement el = new FillElement(symbolData, groupName);
			el.Style = new PaintStyling();
			el.style.Set<DashStyle>("line-style", DashStyle.None);
			el.style.Set<int>("fill-color", el.RenderingProperties.Get<int>("map-background-color"));
			el.FillOpacity = el.RenderingProperties.Get<INumericZoomableValue>("map-background-opacity");
			return el;
		}

		/// <summary>
		/// Works like the background factory but uses the sea color, the sea opacity and an
		/// optional sea texture; it is also fill-only.
		/// </summary>
		public static FillElement CreateForMapBackgroundSea(SymbolData symbolData)
		{
			String groupName = String.Format(CultureInfo.InvariantCulture, "{0} (fill)", symbolData.Feature.Name);

			FillElement el = new FillElement(symbolData, groupName);
			el.Style = new PaintStyling();
			el.style.Set<DashStyle>("line-style", DashStyle.None);
			el.style.Set<int>("fill-color", el.RenderingProperties.Get<int>("map-sea-color"));
			el.style.Set<ResourceLocation>("fill-texture-image", el.RenderingProperties.Get<ResourceLocation>("map-sea-texture"));
			el.FillOpacity = el.RenderingProperties.Get<INumericZoomableValue>("map-sea-opacity");
			return el;
		}

		/// <summary>
		/// Has a null group name and an empty style. Painting it uses the field defaults (width 3,
		/// opacities 1), and the missing line-style falls back to Solid, which gives fill-and-draw.
		/// </summary>
		public static FillElement CreateEmpty(SymbolData symbolData)
		{
			return new FillElement(symbolData, null) { Style = new PaintStyling() };
		}

		public INumericZoomableValue BorderWidth
		{
			get
			{
				return borderWidth;
			}
			set
			{
				borderWidth = value;
			}
		}

		public INumericZoomableValue FillOpacity
		{
			get
			{
				return fillOpacity;
			}
			set
			{
				fillOpacity = value;
			}
		}

		public INumericZoomableValue FillHatchSecondColorOpacity
		{
			get
			{
				return fillHatchSecondColorOpacity;
			}
			set
			{
				fillHatchSecondColorOpacity = value;
			}
		}

		public INumericZoomableValue PenOpacity
		{
			get
			{
				return penOpacity;
			}
			set
			{
				penOpacity = value;
			}
		}

		public PaintStyling Style
		{
			get
			{
				return style;
			}
			set
			{
				style = value;
			}
		}

		/// <summary>
		/// Nothing is painted when the element is not visible in the context. Otherwise the style
		/// must be applied first, because PaintPolygon reads the paintOperation that
		/// UpdateAndApplyStyle sets.
		/// </summary>
		public override void Paint(IMapRenderingContext context)
		{
			if (IsVisibleInContext(context))
			{
				UpdateAndApplyStyle(context);

				IMapProjection proj = context.MapProjection.GetProjectionForSrid(Feature.Srid);
				foreach (IFeaturePolygonElement polygon in Feature.Polygons)
				{
					PaintPolygon(polygon, context, proj);
				}
			}
		}

		public override void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
		{
		}

		public override void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
		{
		}

		/// <summary>
		/// The clone keeps this element's group name and zoomable values and gets its own copy of
		/// the style, so painting it does not change this element's style values.
		/// </summary>
		public override IPaintableMapElement CloneElementForRendering()
		{
			FillElement clone = new FillElement(SymbolData, groupName);
			CopyToClone(clone);
			clone.style = style.CloneStyle();
			clone.borderWidth = borderWidth;
			clone.fillOpacity = fillOpacity;
			clone.fillHatchSecondColorOpacity = fillHatchSecondColorOpacity;
			clone.penOpacity = penOpacity;
			clone.lineHatchSecondColorOpacity = lineHatchSecondColorOpacity;
			return clone;
		}

		#region Private

		/// <summary>
		/// These defaults apply when a factory does not set a value: a border width of 3 and full
		/// opacity for fill, hatches and pen.
		/// </summary>
		private INumericZoomableValue borderWidth = new NumericZoomableValue(3);
		private INumericZoomableValue fillOpacity = new NumericZoomableValue(1);
		private INumericZoomableValue fillHatchSecondColorOpacity = new NumericZoomableValue(1);
		private INumericZoomableValue penOpacity = new NumericZoomableValue(1);
		private INumericZoomableValue lineHatchSecondColorOpacity = new NumericZoomableValue(1);

		private PaintStyling style;
		private readonly String groupName;
		/// <summary>
		/// Set by UpdateAndApplyStyle on each Paint and read by both polygon painters, so it holds
		/// no chosen operation before the first Paint.
		/// </summary>
		private PaintOperation paintOperation;

		protected FillElement(SymbolData symbolData, String groupName) : base(symbolData)
		{
			this.groupName = groupName;
		}

		private void UpdateAndApplyStyle(IMapRenderingContext context)
		{
			// The width is evaluated with reference value 3 and the opacities with 1. Each
			// reference value is set on the context just before the values that use it are
			// calculated.
			context.SetReferenceValue(3);
			style.Set<float>("pen-width", (float)borderWidth.CalculateValue(context));

			context.SetReferenceValue(1);
			style.Set<float>("fill-opacity", (float)fillOpacity.CalculateValue(context));
			style.Set<float>("fill-hatch-opacity", (float)fillHatchSecondColorOpacity.CalculateValue(context));
			style.Set<float>("line-hatch-opacity", (float)lineHatchSecondColorOpacity.CalculateValue(context));
			style.Set<float>("pen-opacity", (float)penOpacity.CalculateValue(context));

			context.Painter.BeginGroup(groupName, style);

			// A style without a line-style entry falls back to Solid, so only an explicit None
			// gives a fill-only operation without an outline.
			DashStyle lineStyle = style.Get<DashStyle>("line-style", DashStyle.Solid);
			bool solidPen = (lineStyle != DashStyle.None);
			paintOperation = (solidPen) ? PaintOperation.FillAndDraw : PaintOperation.Fill;
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void PaintPolygon(IFeaturePolygonElement polygon, IMapRenderingContext context, IMapProjection proj)
		{
			// Invalid polygons, and polygons whose bounds the projection reports as hidden, are
			// skipped before any projection work is done.
			if (!polygon.IsValidPolygon)
			{
				return;
			}
			if (proj.IsHidden(polygon.Bounds))
			{
				return;
			}

			if (polygon.IsMultipolygon)
			{
				// The cast relies on IsMultipolygon being true only for
				// IFeatureMultipolygonElement instances.
				PaintMultipolygon(context, proj, (IFeatureMultipolygonElement)polygon);
				return;
			}

			PaintSimplePolygon(context, proj, polygon);
		}

		private void PaintMultipolygon(IMapRenderingContext context, IMapProjection proj, IFeatureMultipolygonElement multipolygon)
		{
			// All outer and inner rings go into one path, so the painter receives the whole
			// multipolygon in a single call. An invalid ring is skipped on its own without
			// dropping the other rings.
			PaintingPath paintingPath = new PaintingPath();

			foreach (IFeaturePolygonElement outer in multipolygon.OuterPolygons)
			{
				if (!outer.IsValidPolygon)
				{
					continue;
				}

				IPointD2List outerPolygonPoints = outer.Points;
				// Simplification is used when HighSpeed is set or when a positive tolerance is
				// configured. The same test is repeated everywhere a ring is projected.
				if ((context.MapRenderingSettings.Options & MapRenderingOptions.HighSpeed) != 0 ||
					context.MapRenderingSettings.PolygonSimplificationTolerance > 0)
				{
					// The tolerance is never below 10: a setting of 4 gives 10, a setting of 25
					// stays 25, and HighSpeed with a setting of 0 gives 10.
					double simpTol = Math.Max(context.MapRenderingSettings.PolygonSimplificationTolerance, 10);
					paintingPath.AddOuterPolygon(proj.Project(outerPolygonPoints, simpTol));
				}
				else
				{
					paintingPath.AddOuterPolygon(proj.Project(outerPolygonPoints));
				}
			}

			foreach (IFeaturePolygonElement inner in multipolygon.InnerPolygons)
			{
				if (!inner.IsValidPolygon)
				{
					continue;
				}

				IPointD2List innerPolygonPoints = inner.Points;
				if ((context.MapRenderingSettings.Options & MapRenderingOptions.HighSpeed) != 0 ||
					context.MapRenderingSettings.PolygonSimplificationTolerance > 0)
				{
					double simpTol = Math.Max(context.MapRenderingSettings.PolygonSimplificationTolerance, 10);
					paintingPath.AddInnerPolygon(proj.Project(innerPolygonPoints, simpTol));
				}
				else
				{
					paintingPath.AddInnerPolygon(proj.Project(innerPolygonPoints));
				}
			}

			// An OutOfMemoryException from the painter is rethrown as an InvalidOperationException
			// that names the OSM relation id and keeps the original exception as its inner
			// exception.
			try
			{
				context.Painter.PaintMultipolygon(paintOperation, paintingPath);
			}
			catch (OutOfMemoryException ex)
			{
				FeatureElementInfo fei = ((OsmMultipolygon)multipolygon).ElementInfo;
				throw new InvalidOperationException(
					String.Format(CultureInfo.InvariantCulture,
						"PaintMultipolygon failed for OSM multipolygon relation id={0}. " +
						"Please report this bug.", fei.Id), ex);
			}
		}

		/// <summary>
		/// Projects a single ring with the same simplification rule as the multipolygon rings and
		/// paints it with the operation chosen for this pass.
		/// </summary>
		private void PaintSimplePolygon(IMapRenderingContext context, IMapProjection proj, IFeaturePolygonElement polygon)
		{
			IPointD2List points = polygon.Points;
			IPointF2List painterPoints;

			if ((context.MapRenderingSettings.Options & MapRenderingOptions.HighSpeed) != 0 ||
				context.MapRenderingSettings.PolygonSimplificationTolerance > 0)
			{
				double simpTol = Math.Max(context.MapRenderingSettings.PolygonSimplificationTolerance, 10);
				painterPoints = proj.Project(points, simpTol);
			}
			else
			{
				painterPoints = proj.Project(points);
			}

			context.Painter.PaintPolygon(paintOperation, painterPoints);
		}

		#endregion
	}	// public class FillElement : MapElementUsingSymbolData
}	// namespace Karta.MapElements
