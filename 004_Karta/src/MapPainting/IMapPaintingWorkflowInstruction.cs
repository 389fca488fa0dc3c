namespace Karta.MapPainting
{
	/// <summary>
	/// Marks one step of a map painting workflow (painting cycles, labels or buffers to an output
	/// or a named buffer, or filtering a buffer). <see cref="MapPainter"/> runs the steps in order,
	/// dispatching on their concrete type.
	/// </summary>
	public interface IMapPaintingWorkflowInstruction
	{
	}
}
