/*
 * Draws a feature's text along its projected polylines. Each Paint evaluates font and outline
 * values from zoomable settings into the shared Style and opens a painter group. It gives the
 * typeface and rendering properties to the line label placement algorithm, prepares the polylines
 * and then labels each one. Normally the label is placed by that algorithm. In high-speed
 * rendering the text is instead drawn at the middle of the line without a placement search.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.Polylines.Analysis;
using Valtenor.MapProjections;
using Valtenor.Cartography;
using Valtenor.Geometry.MapLabeling.LineFeatureLinePlacement;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Properties;
using Karta.Extensibility;
using Karta.Painting;
using Karta.RenderingRules;
using Karta.RenderingRules.PropertyTypes;

namespace Karta.MapElements
{
	public class LinearTextElement : TextElementBase
	{
		public LinearTextElement(SymbolData symbolData, IPythonScriptEngine scriptEngine)
			: base(symbolData, scriptEngine)
		{
		}

		/// <summary>
		/// Nothing happens when the element is not visible. Otherwise the label context, the style
		/// and the placement algorithm's settings are all updated before any polyline is labeled.
		/// </summary>
		public override void Paint(IMapRenderingContext context)
		{
			if (IsVisibleInContext(context))
			{
				context.LabelProcessingContext.SetRenderingProperties(RenderingProperties);
				UpdateAndSetStyle(context);

				IMapProjection proj = context.MapProjection.GetProjectionForSrid(Feature.Srid);

				PreparePolylines(context);

				foreach (IFeaturePolylineElement polyline in Polylines)
				{
					PaintTextForPolyline(polyline, context, proj);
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
		/// The clone builds its style again from the same symbol data; the zoom limits and the
		/// line offset are carried across.
		/// </summary>
		public override IPaintableMapElement CloneElementForRendering()
		{
			LinearTextElement clone = new LinearTextElement(SymbolData, ScriptEngine);
			CopyToClone(clone);
			clone.lineOffset = lineOffset;
			return clone;
		}

		protected override bool IgnorePolylineDirectionWhenMerging
		{
			get
			{
				return false;
			}
		}

		protected override bool ReverseRtlText
		{
			get { return true; }
		}

		#region Private

		/// <summary>
		/// Starts at 0. Its value for the current context is stored in actualLineOffset on each
		/// style update.
		/// </summary>
		private INumericZoomableValue lineOffset = new NumericZoomableValue(0);

		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		private float actualLineOffset;	// reserved for future use

		private void UpdateAndSetStyle(IMapRenderingContext context)
		{
			// Update font size.
			context.SetReferenceValue(8);
			float fontSize = (float)FontSize.CalculateValue(context);
			Style.Set<float>("font-size", fontSize);

			// All zoom values except font size have reference value of 1.
			context.SetReferenceValue(1);
			Style.Set<float>("font-stretch", (float)FontStretch.CalculateValue(context));
			Style.Set<float>("text-letter-spacing", (float)TextLetterSpacing.CalculateValue(context));
			Style.Set<float>("text-line-spacing", (float)TextLineSpacing.CalculateValue(context));
			Style.Set<float>("font-opacity", (float)TextOpacity.CalculateValue(context));
			Style.Set<float>("text-outline-opacity", (float)TextOutlineOpacity.CalculateValue(context));

			// Text outline width has reference value of font size.
			context.SetReferenceValue(fontSize);
			Style.Set<float>("text-outline-width", (float)TextOutlineWidth.CalculateValue(context));

			// Reset reference value to 1 so we don't mistake line offset reference zoom width.
			context.SetReferenceValue(1);
			actualLineOffset = (float)lineOffset.CalculateValue(context);

			context.Painter.BeginGroup(GroupName, Style);
			context.LineFeatureLabelPlacementAlgorithm.SetTypeface(Style);
			context.LineFeatureLabelPlacementAlgorithm.SetRenderingProperties(RenderingProperties);
		}

		private void PaintTextForPolyline(IFeaturePolylineElement polyline, IMapRenderingContext context, IMapProjection proj)
		{
			// Polylines whose bounds the projection reports as hidden get no text.
			if (proj.IsHidden(polyline.Bounds))
			{
				return;
			}

			// Too few projected points leave no line for the text to follow, so the polyline is
			// skipped.
			IPointF2List renderPoints = CalculateViewPoints(polyline, proj);

			if (renderPoints.PointsCount < 2)
			{
				return;
			}

			String drawText = GetTextForPolyline(context, polyline);

			// A polyline with no text produces no label.
			if (String.IsNullOrEmpty(drawText))
			{
				return;
			}

			// Stays null in high-speed mode and is passed to DrawText as null in that case.
			IPolylineAnalysis analysisResult = null;
			// The vertical offset is evaluated relative to the font size. For example, a font size
			// of 12 becomes the reference value before TextVerticalOffset is calculated.
			context.SetReferenceValue(Style.Get<float>("font-size"));

			// In high-speed mode the text is drawn at the line's middle position 0.5, in the
			// forward direction, with compression 1 and no analysis result.
			float vOffset = (float)TextVerticalOffset.CalculateValue(context);

			// Don't place label along the line if we are in high speed rendering mode. Use simple label instead.
			if ((context.MapRenderingSettings.Options & MapRenderingOptions.HighSpeed) == 0)
			{
				// Use automatic algorithm for placing line labels and controlling 
				LineFeatureLabel featureLabel = context.LineFeatureLabelPlacementAlgorithm.PlaceSingleLabel(drawText,
					renderPoints, out analysisResult);

				// The placement algorithm returns null when it finds no place for the label, and
				// the polyline then gets no text. Otherwise the label's position, direction and
				// compression are used for drawing.
				if (featureLabel != null)
				{
					((IPathedTextPainter)context.Painter).DrawText(featureLabel.Text, renderPoints, featureLabel.CenterPosition,
						featureLabel.ForwardDirection, featureLabel.LabelCompression, vOffset, Alignment.Center, analysisResult);
				}
			}
			else
			{
				((IPathedTextPainter)context.Painter).DrawText(drawText, renderPoints, 0.5f, true, 1f, vOffset, Alignment.Center, analysisResult);
			}
		}

		/// <summary>
		/// The tolerance of 1.5 is fixed here and does not depend on the map's polygon
		/// simplification settings.
		/// </summary>
		private static IPointF2List CalculateViewPoints(IFeaturePolylineElement polyline, IMapProjection projection)
		{
			return projection.Project(polyline.Points, 1.5);
		}

		#endregion
	}	// public class LinearTextElement : TextElementBase
}	// namespace Karta.MapElements
