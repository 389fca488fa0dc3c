using System;

using Karta.MapControlling;

namespace Karta.DataSources.Gpx
{
    public partial class GpxTrackPointMapElement
    {
        /// <summary>
        /// A track point keeps no view position (only its geographic location), so it has no
        /// highlight rectangle of its own; selected points are marked by the selection layer.
        /// </summary>
        public void Highlight (IDisplayHighlighter displayHighlighter)
        {
            throw new NotSupportedException ("A GPX track point cannot be highlighted on its own.");
        }

        public void Unhighlight (IDisplayHighlighter displayHighlighter)
        {
            displayHighlighter.ClearPreviousHighlightRectangle ();
        }
    }
}
