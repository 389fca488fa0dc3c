namespace Deska.Texo
{
    /// <summary>
    /// Panel that lines buttons up from the right, as at the bottom of a dialog.
    /// </summary>
    public interface IButtonGroupPanel : ITexoGuiElement
    {
    }
}
