/*
 * Exposes the Windows Forms Control behind a GUI element, next to the untyped NativeControl.
 */
namespace Deska.Texo.WinForms
{
    using System.Windows.Forms;

    public interface IWinFormsTexoGuiElement : ITexoGuiElement
    {
        Control Control { get; }
    }
}
