/*
 * Contract that labels a contours set, writing into a labels collection and following the given
 * parameters.
 */
using Valtenor.Geometry.Contours;

namespace Valtenor.Geometry.Algorithms.MapLabeling.ContourLabeling
{
	public interface IContoursLabelingAlgorithm
	{
		void LabelContours( IContoursSet contours, ContoursLabels labels, ContoursLabelingParameters parameters );
	}
}
