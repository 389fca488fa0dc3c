/*
 * Message pairing an object being replaced with its replacement; both references are fixed at
 * construction, and either may be null since nothing checks them.
 */
namespace Deska.EventHandling
{
	public class ObjectReplacedEvent
	{
		private readonly object oldObj;
		private readonly object newObj;

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "obj")]
		public ObjectReplacedEvent(object oldObj, object newObj)
		{
			this.oldObj = oldObj;
			this.newObj = newObj;
		}

		public object OldObj
		{
			get { return oldObj; }
		}

		public object NewObj
		{
			get { return newObj; }
		}
	}
}
