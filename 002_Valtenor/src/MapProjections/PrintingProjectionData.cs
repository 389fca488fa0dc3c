namespace Valtenor.MapProjections
{
	using Valtenor.Cartography;

	/// <summary>
	/// Data structure for map navigating.
	/// </summary>
	/// <remarks>Mostly acting as an immutable structure.</remarks>
	public class PrintingProjectionData
	{
		private readonly IMapProjectionSystem projection;
		private readonly IMapViewport viewport;
		private readonly IMapNavigator navigator;
		private readonly float renderingScale;

		/// <summary>
		/// Initializes a new instance of the <see cref="PrintingProjectionData"/> class.
		/// </summary>
		/// <param name="projection">The map projection.</param>
		/// <param name="viewport">The view port.</param>
	    public PrintingProjectionData(IMapProjectionSystem projection, IMapViewport viewport, IMapNavigator navigator, float renderingScale)
		{
			this.projection = projection;
			this.viewport = viewport;
		    this.navigator = navigator;
		    this.renderingScale = renderingScale;
		}

		public IMapProjectionSystem Projection
		{
			get { return projection; }
		}

		public IMapViewport Viewport
		{
			get { return viewport; }
		}

		public IMapNavigator Navigator
		{
			get { return navigator; }
		}

		/// <summary>
		/// Recomputed from the navigator on every read with the argument 100; nothing is cached, so
		/// the value follows any later change to the navigator.
		/// </summary>
		public double MapScale
		{
            get { return navigator.GetMapScale(100); }
	    }

		public float RenderingScale
		{
			get { return renderingScale; }
		}
	}
}
