/*
 * Text label element with auto-sizing, a tab-stop switch and two centring methods.
 */
namespace Deska.Texo
{
    public interface ILabel : ITexoGuiElement
    {
        bool AutoSize { get; set; }

        bool IsTabbable { get; set; }

        string Text { get; set; }

        void MakeCentered();

        void MakeLeftCentered();
    }
}
