using System.Collections.Generic;
using Valtenor.Geometry;

namespace Karta.Painting
{
	/// <summary>
	/// A path made of polygon rings, in the order they were added: outer rings and the inner
	/// rings (holes) cut out of them. Each ring copies its points when added.
	/// </summary>
	public class PaintingPath
	{
		private readonly List<IPaintingPathAction> actions = new List<IPaintingPathAction>();

		public IList<IPaintingPathAction> Actions
		{
			get { return actions; }
		}

		public void AddOuterPolygon(IPointF2List points)
		{
			actions.Add(new OuterPolygonPathAction(points));
		}

		public void AddInnerPolygon(IPointF2List points)
		{
			actions.Add(new InnerPolygonPathAction(points));
		}
	}
}
