/*
 * Message listing selected objects, built either from one object or from a sequence copied in
 * order; a null sequence gives an empty list.
 */
namespace Deska.EventHandling
{
	using System.Collections;

	public class ObjectsSelectedEvent
	{
		private readonly ArrayList objects = new ArrayList();

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "obj")]
		public ObjectsSelectedEvent(object obj)
		{
			if (objects != null)
			{
				objects = new ArrayList(new[] { obj });
			}
		}

		public ObjectsSelectedEvent(IEnumerable objects)
		{
			if (objects != null)
			{
				foreach (var item in objects)
				{
					this.objects.Add(item);
				}
			}
		}

		/// <summary>
		/// Returns the first selected object, or null when the list is empty.
		/// </summary>
		public object Object
		{
			get
			{
				if (objects.Count > 0)
				{
					return objects[0];
				}

				return null;
			}
		}
	}
}
