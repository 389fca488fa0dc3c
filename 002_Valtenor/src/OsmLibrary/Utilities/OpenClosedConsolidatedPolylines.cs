using System.Collections.Generic;

namespace Valtenor.OsmLibrary.Utilities {
    /// <summary>
    /// The result of joining ways into polylines: the closed ones (rings) and the open ones.
    /// </summary>
    public class OpenClosedConsolidatedPolylines {
        private readonly List<ConnectedOsmWaysCollection> closedPolylines = new List<ConnectedOsmWaysCollection>();
        private readonly List<ConnectedOsmWaysCollection> openPolylines = new List<ConnectedOsmWaysCollection>();

        /// <summary>
        /// Gets the closed polylines.
        /// </summary>
        public IList<ConnectedOsmWaysCollection> ClosedPolylines {
            get { return this.closedPolylines; }
        }

        /// <summary>
        /// Gets the open polylines.
        /// </summary>
        public IList<ConnectedOsmWaysCollection> OpenPolylines {
            get { return this.openPolylines; }
        }
    }
}
