/*
 * Wraps a GenericGuiEventType that can still be changed after construction; ToString returns the
 * enum value's string form.
 */
namespace Deska.EventHandling
{
	public class GenericGuiEvent
	{
		public GenericGuiEvent(GenericGuiEventType eventType)
		{
			EventType = eventType;
		}

		public GenericGuiEventType EventType { get; set; }

		public override string ToString()
		{
			return EventType.ToString();
		}
	}
}
