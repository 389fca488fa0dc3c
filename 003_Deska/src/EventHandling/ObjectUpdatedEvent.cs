/*
 * Message carrying the object whose state was updated, held as a read-only reference set once at
 * construction.
 */
namespace Deska.EventHandling
{
	public class ObjectUpdatedEvent
	{
		private readonly object obj;

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "obj")]
		public ObjectUpdatedEvent(object obj)
		{
			this.obj = obj;
		}

		public object Obj
		{
			get { return obj; }
		}
	}
}
