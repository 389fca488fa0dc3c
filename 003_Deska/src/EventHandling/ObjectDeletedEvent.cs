/*
 * Message carrying the deleted object; the reference is stored as given, null included, and cannot
 * be changed afterwards.
 */
namespace Deska.EventHandling
{
	public class ObjectDeletedEvent
	{
		private readonly object obj;

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "obj")]
		public ObjectDeletedEvent(object obj)
		{
			this.obj = obj;
		}

		public object Obj
		{
			get { return obj; }
		}
	}
}
