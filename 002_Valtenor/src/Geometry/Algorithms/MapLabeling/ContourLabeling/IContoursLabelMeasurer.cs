/*
 * Contract that takes contour labeling parameters and gives the label width for a given elevation.
 */
using Valtenor.Geometry.Contours;
using Valtenor.Rasters;

namespace Valtenor.Geometry.Algorithms.MapLabeling.ContourLabeling
{
	public interface IContoursLabelMeasurer
	{
		void Initialize( ContoursLabelingParameters parameters );
		float CalculateLabelWidth( double elevation );
	}
}
