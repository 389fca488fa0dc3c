/*
 * Creates GUI elements behind toolkit-neutral interfaces, with one Create method per element kind.
 * It also acts as an ITextDictionary, looks up image resources by id and shows a file chooser.
 * MainForm is read back after AssignMainForm supplies it.
 */
namespace Deska.Texo
{
    using Valtenor.Common.Resources;
    using Deska.Controls;

    public interface ITexoFactory : ITextDictionary
    {
        ITexoForm MainForm { get; }

        void AssignMainForm(ITexoForm mainForm);

        IButton CreateButton();

        IButtonGroupPanel CreateButtonGroupPanel();

        IChecklist CreateChecklist();

        ITexoContextMenu CreateContextMenu();

        IDialog CreateDialog();

        IFloatingPanel CreateFloatingPanel();

        IGrid CreateGrid();

        ITexoGroupBox CreateGroupBox();

        IHidablePanel CreateHidablePanel();

        ILabel CreateLabel();

        IListBox CreateListBox();

        ITexoPanel CreatePanel();

        /// <summary>
        /// Takes an existing native panel as a plain object, unlike the parameterless overload.
        /// </summary>
        ITexoPanel CreatePanel(object nativePanel);

        IPanelTitle CreatePanelTitle();

        IPropertyGrid CreatePropertyGrid();

        ITexoSplitPanel CreateSplitPanel(Orientation orientation);

        ITexoTabbedPanel CreateTabbedPanel();

        ITextBox CreateTextBox();

        IToolbox CreateToolbox();

        IToolboxButton CreateToolboxButton();

        ITreeView CreateTreeView();

        IWebBrowser CreateWebBrowser();

        object GetImageResource(string resourceId);

        /// <summary>
        /// throwOnError lets the caller decide whether a failed lookup throws, a choice the
        /// one-argument overload does not expose.
        /// </summary>
        object GetImageResource(string resourceId, bool throwOnError);

        /// <summary>
        /// Returns a single string; settings come from ChooseFilesDialogSettings, and parentForm is
        /// an ITexoForm rather than a native form.
        /// </summary>
        string ShowChooseFilesDialog(ChooseFilesDialogSettings settings, ITexoForm parentForm);
    }
}
