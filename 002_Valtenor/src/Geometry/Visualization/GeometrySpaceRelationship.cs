/*
 * Named, directed edge between two geometry elements that implements QuikGraph's IEdge, so
 * relations can be stored in QuikGraph graphs. Its name, source and target are fixed at
 * construction.
 */
using QuikGraph;

namespace Valtenor.Geometry.Visualization
{
	public class GeometrySpaceRelationship : IEdge<IGeometryElement>
	{
		private readonly string relationshipName;
		private IGeometryElement source;
		private IGeometryElement target;

		public GeometrySpaceRelationship(string relationshipName, IGeometryElement source, IGeometryElement target)
		{
			this.relationshipName = relationshipName;
			this.source = source;
			this.target = target;
		}

		public string RelationshipName
		{
			get { return relationshipName; }
		}

		public IGeometryElement Source
		{
			get { return source; }
		}

		public IGeometryElement Target
		{
			get { return target; }
		}
	}
}
