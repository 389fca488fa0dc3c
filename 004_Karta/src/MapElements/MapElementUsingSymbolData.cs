using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Karta.Painting;
using Karta.RenderingRules;

namespace Karta.MapElements
{
	/// <summary>
	///   Class where the specified <see cref="IFeature" /> may be drawn on
	///   map according to the configured symbology. Because the lifetime of this
	///   object is very short, it's build codebase is optimized for speed
	///   at the exspense of memory.
	/// </summary>
	public abstract class MapElementUsingSymbolData : IPaintableMapElement, IMapElement
	{
		private readonly SymbolData symbolData;

		protected MapElementUsingSymbolData(SymbolData symbolData)
		{
			this.symbolData = symbolData;
			// Reads the zoom limits from the rendering properties, which replaces the open
			// MinValue and MaxValue defaults set on the fields.
			this.maxZoom = this.RenderingProperties.Get<float>("max-zoom");
			this.minZoom = this.RenderingProperties.Get<float>("min-zoom");
		}

		protected IFeature Feature
		{
			get { return this.symbolData.Feature; }
		}

		public SymbolData SymbolData
		{
			get { return this.symbolData; }
		}

		protected RenderingPropertiesDictionary RenderingProperties
		{
			get { return this.symbolData.RenderingProperties; }
		}

		#region IPaintableMapElement Members

		public abstract void Paint(IMapRenderingContext context);

		public abstract void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context);

		public abstract void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context);

		public abstract IPaintableMapElement CloneElementForRendering();

		#endregion

		// IPaintableMapElement Members

		public int OwnerLayerId
		{
			get { return this.symbolData.Layer.LayerId; }
		}

		private float maxZoom = float.MaxValue;
		private float minZoom = float.MinValue;

		/// <summary>
		/// Determines whether this instance is visible in the specified view.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>
		/// 	<c>true</c> if this instance is visible; otherwise, <c>false</c>.
		/// </returns>
		protected bool IsVisibleInContext(IMapRenderingContext context)
		{
			// The range is half-open: minZoom is included and maxZoom is left out, so two elements
			// set to 5–10 and 10–15 never both show at zoom 10.
			return this.minZoom <= context.Observer.GetZoom() && context.Observer.GetZoom() < this.maxZoom;
		}

		/// <summary>
		/// Derived classes that override this must call the base version, or the clone will lose
		/// its zoom range.
		/// </summary>
		protected virtual void CopyToClone(MapElementUsingSymbolData clone)
		{
			clone.maxZoom = this.maxZoom;
			clone.minZoom = this.minZoom;
		}
	}
}
