using Valtenor.GpsLibrary.Gpx;
using Valtenor.MapProjections;

namespace Karta.DataSources.Gpx
{
    public partial class GpxLayer
    {
        /// <summary>
        /// Hit-tests every track of the GPX file (a hidden layer is not touchable); the tracks and
        /// their points found near the touch point are added to the data.
        /// </summary>
        public void FindTouchedElements (FindTouchedMapElementsData data, IMapProjectionSystem mapProjection)
        {
            if (!IsVisible) {
                return;
            }

            foreach (ITrack track in Source.GpxFile.Tracks) {
                var trackElement = new GpxTrackMapElement (this, track);
                trackElement.FindTouchedParts (data, mapProjection);
            }
        }
    }
}
