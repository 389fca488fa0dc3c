/*
 * Central factory for WinForms-backed Texo elements. Each Create method returns a new wrapper and
 * passes this factory, the theme provider or the type converter registry to the ones that need
 * them. The factory also loads image files under an application directory and caches them by id.
 * It shows an open-file dialog driven by a settings object and forwards text lookups to the
 * injected dictionary. MainForm stays null until AssignMainForm stores a form.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Valtenor.Common.FileSystem;
using Valtenor.Common.Resources;

using Deska.Controls;
using Deska.Theming;
using Deska.Texo.WinForms.PropertyGridding;

#endregion

namespace Deska.Texo.WinForms
{
    public class WinFormsTexoFactory : ITexoFactory, ITextDictionary
    {
        private ITexoForm mainForm;

        private readonly ITextDictionary textDictionary;

        private readonly IApplicationInfo applicationInfo;

        private readonly IFileSystem fileSystem;

        private readonly IThemeProvider themeProvider;

        private readonly ITypeConvertersRegistry typeConvertersRegistry;
        /// <summary>
        /// Cache keyed by resource id. An id whose file was missing while throwOnError was false is
        /// stored with a null image.
        /// </summary>
        private Dictionary<string, Image> resourceImages = new Dictionary<string, Image>();

        /// <summary>
        /// Directory name passed to GetAppDirectoryPath when image paths are resolved. Changing it
        /// affects only ids that are not cached yet.
        /// </summary>
        private string rootDirectory = "icons";

        public WinFormsTexoFactory(
            ITextDictionary textDictionary,
            IApplicationInfo applicationInfo,
            IFileSystem fileSystem,
            IThemeProvider themeProvider,
            ITypeConvertersRegistry typeConvertersRegistry)
        {
            this.textDictionary = textDictionary;
            this.applicationInfo = applicationInfo;
            this.fileSystem = fileSystem;
            this.themeProvider = themeProvider;
            this.typeConvertersRegistry = typeConvertersRegistry;
        }

        public ITexoForm MainForm
        {
            get { return this.mainForm; }
        }

        public string RootDirectory
        {
            get { return this.rootDirectory; }
            set { this.rootDirectory = value; }
        }

        public IThemeProvider ThemeProvider
        {
            get { return this.themeProvider; }
        }

        public void AssignMainForm(ITexoForm mainForm)
        {
            this.mainForm = mainForm;
        }

        public IButton CreateButton()
        {
            return new WinFormsButton();
        }

        public IButtonGroupPanel CreateButtonGroupPanel()
        {
            return new WinFormsButtonGroupPanel();
        }

        public IChecklist CreateChecklist()
        {
            return new Checklist(this);
        }

        public ITexoContextMenu CreateContextMenu()
        {
            return new WinFormsContextMenu();
        }

        public IDialog CreateDialog()
        {
            return new WinFormsDialog();
        }

        public IFloatingPanel CreateFloatingPanel()
        {
            return new WinFormsFloatingPanel(this, this.themeProvider);
        }

        public IGrid CreateGrid()
        {
            return new WinFormsGrid(this);
        }

        public ITexoGroupBox CreateGroupBox()
        {
            return new WinFormsGroupBox();
        }

        public ILabel CreateLabel()
        {
            return new WinFormsLabel();
        }

        public IListBox CreateListBox()
        {
            return new WinFormsListBox(this);
        }

        public ITexoPanel CreatePanel()
        {
            return new WinFormsPanel();
        }

        public ITexoPanel CreatePanel(object nativePanel)
        {
            // nativePanel must be a WinForms Control, or the cast throws InvalidCastException.
            return new WinFormsPanel((Control)nativePanel);
        }

        public IPanelTitle CreatePanelTitle()
        {
            return new WinFormsPanelTitle(this.themeProvider);
        }

        public ITexoSplitPanel CreateSplitPanel(Orientation orientation)
        {
            return new WinFormsSplitPanel(orientation);
        }

        public IHidablePanel CreateHidablePanel()
        {
            return new WinFormsHidablePanel(this, this.themeProvider);
        }

        public IPropertyGrid CreatePropertyGrid()
        {
            return new WinFormsPropertyGrid(this.typeConvertersRegistry);
        }

        public ITexoTabbedPanel CreateTabbedPanel()
        {
            return new WinFormsTabbedPanel(this, this.themeProvider);
        }

        public ITextBox CreateTextBox()
        {
            // Under Mono a plain text box is returned; everywhere else the rich text box is used.
            if (this.applicationInfo.IsMono)
            {
                return new WinFormsTextBox();
            }
            else
            {
                return new WinFormsRichTextBox();
            }
        }

        public IToolbox CreateToolbox()
        {
            return new WinFormsToolbox(this);
        }

        public IToolboxButton CreateToolboxButton()
        {
            return new WinFormsToolboxButton();
        }

        public ITreeView CreateTreeView()
        {
            return new WinFormsTreeView(this);
        }

        public IWebBrowser CreateWebBrowser()
        {
            return new WinFormsWebBrowser();
        }

        /// <summary>
        /// On the first request for an id, this builds the path from the application directory and
        /// the id, reads the bytes and decodes them, then caches the result. A miss with
        /// throwOnError false caches null, so later calls for that id return null even with
        /// throwOnError true. When it throws, nothing is cached, so a later call tries the file
        /// again.
        /// </summary>
        public object GetImageResource(string resourceId, bool throwOnError)
        {
            if (!this.resourceImages.ContainsKey(resourceId))
            {
                string resourcePath = Path.Combine(this.applicationInfo.GetAppDirectoryPath(this.rootDirectory), resourceId);
                Image image;
                if (this.fileSystem.DoesFileExist(resourcePath))
                {
                    byte[] fileContent = this.fileSystem.ReadFileAsBytes(resourcePath);
                    // Image.FromStream needs its stream to stay open for the lifetime of the
                    // image, and this MemoryStream is never disposed here.
                    image = Image.FromStream(new MemoryStream(fileContent));
                }
                else
                {
                    if (throwOnError)
                    {
                        throw new InvalidOperationException(
                            string.Format(
                                CultureInfo.InvariantCulture,
                                "Required bitmap file '{0}' is missing.",
                                resourcePath));
                    }
                    else
                    {
                        image = null;
                    }
                }

                this.resourceImages[resourceId] = image;
            }

            return this.resourceImages[resourceId];
        }

        public object GetImageResource(string resourceId)
        {
            // Never throws for a missing file and returns null instead.
            return GetImageResource(resourceId, false);
        }

        /// <summary>
        /// Copies the settings into an OpenFileDialog and shows it modally over parentForm, which
        /// must be a WinFormsForm. FileName and FileNames are written back into settings whatever
        /// the result. Only DialogResult.OK maps to "OK"; every other result maps to "Cancel".
        /// </summary>
        public string ShowChooseFilesDialog(ChooseFilesDialogSettings settings, ITexoForm parentForm)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.AutoUpgradeEnabled = true;
                dialog.AddExtension = settings.AddExtension;
                dialog.CheckFileExists = settings.CheckFileExists;
                dialog.CheckPathExists = settings.CheckPathExists;
                dialog.DefaultExt = settings.DefaultExtension;
                dialog.DereferenceLinks = true;
                dialog.FilterIndex = settings.FilterIndex;
                dialog.InitialDirectory = settings.InitialDirectory;
                dialog.Multiselect = settings.Multiselect;
                dialog.SupportMultiDottedExtensions = settings.SupportMultiDottedExtensions;
                dialog.Title = settings.Title;
                dialog.Filter = BuildFilesDialogFilter(settings.Filters);

                DialogResult result = dialog.ShowDialog(((WinFormsForm)parentForm).Form);

                settings.FileName = dialog.FileName;
                settings.FileNames = dialog.FileNames;

                return result == DialogResult.OK ? "OK" : "Cancel";
            }
        }

        public string GetText(string textId)
        {
            return this.textDictionary.GetText(textId);
        }

        /// <summary>
        /// Builds the Filter string: each item is its plural description, a '|' and its extension
        /// patterns joined by ';', and items are joined by '|'. For example, ("Text files", [txt,
        /// log]) and ("Images", [png]) give "Text files|*.txt;*.log|Images|*.png". No items give an
        /// empty string, and an item with no extensions leaves only its description and '|'.
        /// </summary>
        private static string BuildFilesDialogFilter(IEnumerable<ChooseFilesDialogFilterItem> filters)
        {
            var result = new StringBuilder();

            string filterSeparator = string.Empty;
            foreach (ChooseFilesDialogFilterItem filter in filters)
            {
                result.Append(filterSeparator);
                result.Append(filter.FileTypeDescriptionPlural);
                result.Append('|');
                // A null separator formats as empty text, so the first pattern of each item has no
                // leading ';'.
                string extensionSeparator = null;
                foreach (string extension in filter.FileTypeExtensions)
                {
                    // Argument {1} is the separator and {0} is the extension, so "txt" then "log"
                    // append "*.txt" and then ";*.log".
                    result.AppendFormat("{1}*.{0}", extension, extensionSeparator);
                    extensionSeparator = ";";
                }

                filterSeparator = "|";
            }

            return result.ToString();
        }
    }
}
