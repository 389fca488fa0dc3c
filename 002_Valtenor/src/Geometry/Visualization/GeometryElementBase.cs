/*
 * Base state shared by geometry elements: name, layer, creation time, and a nullable removal time
 * that stays null until set. The parameterless constructor leaves the name null.
 */
namespace Valtenor.Geometry.Visualization
{
	public abstract class GeometryElementBase : IGeometryElement
	{
		private string elementName;
		private string layer;
		private int createdTime;
		private int? removedTime;

		protected GeometryElementBase()
		{
		}

		protected GeometryElementBase(string elementName)
		{
			this.elementName = elementName;
		}

		public string ElementName
		{
			get { return elementName; }
			set { elementName = value; }
		}

		public int CreatedTime
		{
			get { return createdTime; }
			set { createdTime = value; }
		}

		public string Layer
		{
			get { return layer; }
			set { layer = value; }
		}

		public int? RemovedTime
		{
			get { return removedTime; }
			set { removedTime = value; }
		}
	}
}
