/*
 * Property grid element bound to an IEditorPresenter through Initialize, which can be cleared,
 * refreshed or disabled.
 */
namespace Deska.Texo
{
    using Deska.Mvp;

    public interface IPropertyGrid : ITexoGuiElement
    {
        bool IsEnabled { get; set; }

        void Clear();

        void Initialize(IEditorPresenter presenter);

        void Refresh();
    }
}
