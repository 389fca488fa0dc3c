namespace Deska.EventHandling
{
	/// <summary>
	/// Kinds of GenericGuiEvent.
	/// </summary>
	public enum GenericGuiEventType
	{
		MainFormShown,

		EnteredModalMode,

		ExitedModalMode,

		EnterTaskRunningMode,

		ExitTaskRunningMode,
	}
}
