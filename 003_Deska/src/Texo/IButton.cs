namespace Deska.Texo
{
    /// <summary>
    /// Push button; layouts place buttons in button groups.
    /// </summary>
    public interface IButton : ITexoGuiElement
    {
    }
}
