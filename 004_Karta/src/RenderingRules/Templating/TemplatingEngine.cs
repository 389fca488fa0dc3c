/*
 * Maps symbol names to symbol templates and applies one template to a feature, choosing the layer
 * each generated set of elements gets. ApplySymbolTemplate looks up the template and then takes
 * one of three paths: one call at the topmost layer, one call at layer 0, or one call per layer
 * after the feature is split by its "layer" tag. Each call to a template takes the next value of a
 * running order counter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Geometry.Algorithms.MapLabeling.ContourLabeling;
using Valtenor.OsmLibrary;
using Karta.DataSources.Contours;
using Karta.Extensibility;
using Karta.MapElements;
using Karta.RenderingRules.Templating.SymbolTemplates;

namespace Karta.RenderingRules.Templating
{
	public class TemplatingEngine : ITemplatingEngine
	{
		/// <summary>
		/// Incremented once for each GenerateMapElements call and never reset, so order ids keep
		/// growing across all features this engine handles.
		/// </summary>
		private int orderId;

		/// <summary>
		/// Keys are matched case-sensitively, so "Line" is not found.
		/// </summary>
		private readonly Dictionary<string, ISymbolTemplate> templates = new Dictionary<string, ISymbolTemplate>();

		public TemplatingEngine(IPythonScriptEngine scriptEngine, IContoursLabelMeasurer contoursLabelMeasurer)
		{
			templates.Add("contour", new ContourSymbolTemplate(contoursLabelMeasurer));
			templates.Add("fill", new FillSymbolTemplate());
			templates.Add("icon", new IconTemplate());
			templates.Add("line", new LineSymbolTemplate());
			templates.Add("shape", new ShapeSymbolTemplate());
			templates.Add("shield", new ShieldSymbolTemplate(scriptEngine));
			templates.Add("text", new TextSymbolTemplate(scriptEngine));
		}

		/**
		<summary>Uses symbol template to take a feature and translate it to a set of map elements.</summary>
		*/
		public void ApplySymbolTemplate(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry, string symbolName, SymbolData symbolData)
		{
			var template = FindTemplate(symbolName);

			// This check runs first, so topmost-layer symbols and features without element
			// layering skip splitting even for templates that ask for it.
			if (symbolData.RenderingProperties.Get<bool>("topmost-layer") || !symbolData.Feature.SupportsElementLayering)
			{
				GenerateMapSymbolsAsTopmostLayer(mapPaintingSlotsRegistry, symbolData, template);
				return;
			}

			if (!template.RequiresFeatureSplittingByObjectLayers)
			{
				GenerateMapSymbolsAsDefaultLayer(mapPaintingSlotsRegistry, symbolData, template);
				return;
			}

			GenerateMapSymbolsByLayer(mapPaintingSlotsRegistry, symbolData, template);
		}

		public bool SupportsSymbolType(string symbolName)
		{
			return templates.ContainsKey(symbolName);
		}

		private void GenerateMapSymbolsByLayer(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry, SymbolData symbolData, ISymbolTemplate template)
		{
			foreach (var pair in symbolData.Feature.Split(CalculateElementLayer))
			{
				// Empty subfeatures are skipped and use up no order id.
				if (pair.Value.IsEmpty)
				{
					continue;
				}

				var layer = pair.Key;
				// Each layer gets its own clone of the symbol data, narrowed to that subfeature.
				var symbolDataClone = symbolData.CloneForSubfeature(pair.Value);
				template.GenerateMapElements(mapPaintingSlotsRegistry, symbolDataClone, orderId++, layer);
			}
		}

		private void GenerateMapSymbolsAsTopmostLayer(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry, SymbolData symbolData, ISymbolTemplate template)
		{
			if (symbolData.Feature.IsEmpty)
			{
				return;
			}

			// int.MaxValue is larger than any layer a tag can give.
			template.GenerateMapElements(mapPaintingSlotsRegistry, symbolData, orderId++, int.MaxValue);
		}

		private void GenerateMapSymbolsAsDefaultLayer(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry, SymbolData symbolData, ISymbolTemplate template)
		{
			if (symbolData.Feature.IsEmpty)
			{
				return;
			}

			template.GenerateMapElements(mapPaintingSlotsRegistry, symbolData, orderId++, 0);
		}

		private static int CalculateElementLayer(ITaggedObject element)
		{
			var symbolLayer = 0;
			// Without a tag, or with a null or non-numeric value, the layer stays 0; "-2" gives
			// -2.
			if (element.HasTag("layer"))
			{
				var str = element.GetTagValue("layer");
				try
				{
					// A value beyond the int range falls back to layer 0.
					symbolLayer = int.Parse(str, CultureInfo.InvariantCulture);
				}
				catch (ArgumentNullException)
				{
				}
				catch (FormatException)
				{
				}
				catch (OverflowException)
				{
				}
			}
			return symbolLayer;
		}

		private ISymbolTemplate FindTemplate(string symbolName)
		{
			// An unknown name throws ArgumentOutOfRangeException; SupportsSymbolType lets callers
			// check the name first.
			if (!templates.ContainsKey(symbolName))
			{
				var msg = string.Format(CultureInfo.InvariantCulture, "Symbol '{0}' does not exist", symbolName);
				throw new ArgumentOutOfRangeException("symbolName", msg);
			}

			return templates[symbolName];
		}
	}
}
