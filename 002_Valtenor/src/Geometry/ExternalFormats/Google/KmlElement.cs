using System.Collections.Generic;

namespace Valtenor.Geometry.ExternalFormats.Google
{
	/// <summary>
	/// A KML container (written as a Folder) of child objects, kept in the order added.
	/// </summary>
	public class KmlElement : IKmlElement
	{
		private readonly List<IKmlObject> objects = new List<IKmlObject>();

		public IList<IKmlObject> Objects
		{
			get { return objects; }
		}

		public void AddObject(IKmlObject obj)
		{
			objects.Add(obj);
		}
	}
}
