namespace Deska.Texo
{
    /// <summary>
    /// Modal dialog window.
    /// </summary>
    public interface IDialog : ITexoGuiElement
    {
    }
}
