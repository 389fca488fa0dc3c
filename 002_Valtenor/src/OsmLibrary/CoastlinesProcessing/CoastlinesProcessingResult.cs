namespace Valtenor.OsmLibrary.CoastlinesProcessing
{
    using System.Collections.Generic;
    using Valtenor.Geometry;

    /// <summary>
    /// The outcome of coastline processing: the polygons to draw and the bounds they were made for.
    /// </summary>
    public class CoastlinesProcessingResult
    {
        private readonly List<CoastlineAsPoints> coastlinesToRender = new List<CoastlineAsPoints>();
        private readonly List<Bounds2> boundsToUse = new List<Bounds2>();

        /// <summary>
        /// Gets the land and sea polygons.
        /// </summary>
        public IList<CoastlineAsPoints> CoastlinesToRender
        {
            get { return this.coastlinesToRender; }
        }

        /// <summary>
        /// Gets the bounds of the processed area.
        /// </summary>
        public IList<Bounds2> BoundsToUse
        {
            get { return this.boundsToUse; }
        }
    }
}
