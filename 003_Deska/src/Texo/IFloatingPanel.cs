namespace Deska.Texo
{
    /// <summary>
    /// Dockable panel shown as a separate tool window over the main form.
    /// </summary>
    public interface IFloatingPanel : IDockablePanel
    {
    }
}
