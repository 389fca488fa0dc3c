/*
 * Answers feature queries against a contours set. Only queries whose specification targets
 * "contour" are handled; every other specification gives null. For a contour query, each line at
 * each elevation is wrapped as a ContourAsFeaturePolyline and tested against the specification's
 * condition. All matching lines are gathered into one feature.
 */
using Valtenor.Geometry.Contours;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Specifications;

namespace Karta.DataSources.Contours
{
	/// <summary>
	/// Retrieves features from Contours.
	/// </summary>
	public class ContoursFeatureQueryExecutor : IFeatureQueryExecutor
	{
		public const string ContourFeatureSpecTarget = "contour";

		public ContoursFeatureQueryExecutor(IContoursSet contoursSet)
		{
			this.contoursSet = contoursSet;
		}

		public IFeature FindFeature(FeatureQuery query, ISpatialConditionEvaluationContext spatialConditionEvaluationContext)
		{
			if (query == null)
			{
				throw new System.ArgumentNullException("query");
			}
			if (query.FeatureReference == null)
			{
				throw new System.ArgumentNullException("query", "FeatureReference is not specified");
			}
			// A specification of any other type, or one with a different target, is not treated as
			// an error; the method simply returns null.
			if (!(query.FeatureReference.Specification is Specification)) return null;
			if (((Specification)query.FeatureReference.Specification).Target == ContourFeatureSpecTarget)
			{
				return FindFeatureContours(query, spatialConditionEvaluationContext);
			}

			return null;
		}

		private IFeature FindFeatureContours(FeatureQuery query, ISpatialConditionEvaluationContext spatialConditionEvaluationContext)
		{
			// A single feature is built for the whole query and returned even when no line
			// matches, in which case it has no polylines.
			OsmFeature feature = new OsmFeature(query.FeatureReference, null);
			Specification spec = (Specification)query.FeatureReference.Specification;
			foreach (var elevationSet in contoursSet.EnumerateElevations())
			{
				foreach (var isoline in elevationSet.EnumerateLines())
				{
					ContourAsFeaturePolyline polylineElement = new ContourAsFeaturePolyline(elevationSet.Elevation, isoline);
					// Each line is wrapped before testing so that the condition can use the
					// elevation tag and the lazily computed bounds.
					if (spec.Condition.IsMatch(polylineElement, spatialConditionEvaluationContext))
					{
						feature.AddPolyline(polylineElement);
					}
				}
			}
			return feature;
		}

		private readonly IContoursSet contoursSet;
	}
}
