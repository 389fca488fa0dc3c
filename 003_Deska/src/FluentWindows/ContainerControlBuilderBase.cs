/*
 * Supplies the container side of the fluent builder tree. Each Add method creates a WinForms
 * control with some defaults and wraps it in its matching builder. It then hands that builder to
 * Add, which records it as a child and has it deploy itself into this container. Deploy calls back
 * into AddChildControl, so a derived class decides how a child's control is placed, while AddChild
 * and RemoveChild decide how child builders are tracked. Remove runs the same steps in reverse and
 * disposes the removed control.
 */
using Deska.Texo.WinForms.WinFormsEx;
using System;
using System.Windows.Forms;
namespace Deska.FluentWindows
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;

    /// <summary>
    /// The type parameter is the concrete builder itself, so Remove can return it typed for further
    /// chained calls. The constructor that takes a parent sets it at once, so DebugMode and
    /// OwnerForm can resolve through that parent before any child is added.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public abstract class ContainerControlBuilderBase<TContainerBuilder> : ControlBuilder<TContainerBuilder>, IContainerControlBuilder where TContainerBuilder : ContainerControlBuilderBase<TContainerBuilder>
    {
        protected ContainerControlBuilderBase(Control control)
            : base(control)
        {
        }

        protected ContainerControlBuilderBase(Control control, IBuilder parent)
            : base(control)
        {
            Parent = parent;
        }

        /// <summary>
        /// AddChild runs before Deploy, so the child is already tracked when its control reaches
        /// this container. The same builder instance is returned so the caller can keep configuring
        /// it.
        /// </summary>
        public TBuilder Add<TBuilder>(TBuilder builder) where TBuilder : IBuilder
        {
            AddChild(builder);
            builder.Deploy(this);
            return builder;
        }

        /// <summary>
        /// The click handler is attached before the button is added, and an id of "Ok" yields the
        /// name "ButtonOk".
        /// </summary>
        public ButtonBuilder AddButton(string id, string text, EventHandler clickEventHandler)
        {
            var button = new Button
                {
                    Name = ConstructControlId<Button>(id),
                    Text = text
                };
            button.Click += clickEventHandler;
            var builder = new ButtonBuilder(button);
            Add(builder);
            return builder;
        }

        /// <summary>
        /// No name is set here, so a check box added this way carries no id built by
        /// ConstructControlId.
        /// </summary>
        public CheckBoxBuilder AddCheckBox(string labelText)
        {
            var box = new CheckBox
            {
                Text = labelText,
                AutoSize = true
            };
            var builder = new CheckBoxBuilder(box);
            Add(builder);
            return builder;
        }

        public ComboBoxBuilder AddComboBox(string id)
        {
            var box = new ComboBox
            {
                Name = ConstructControlId<ComboBox>(id)
            };
            var builder = new ComboBoxBuilder(box);
            Add(builder);
            return builder;
        }

        public CommonControlBuilder AddControl(Control control)
        {
            var builder = new CommonControlBuilder(control);
            Add(builder);
            return builder;
        }

        /// <summary>
        /// The button's DialogResult is set instead of attaching a click handler. In WinForms,
        /// clicking it on a modal form closes that form with this result.
        /// </summary>
        public ButtonBuilder AddDialogButton(string id, string text, DialogResult dialogResult)
        {
            var button = new Button
                {
                    Name = ConstructControlId<Button>(id),
                    Text = text,
                    DialogResult = dialogResult
                };
            var builder = new ButtonBuilder(button);
            Add(builder);
            return builder;
        }

        /// <summary>
        /// The combo box is only named here; the DropDownListBuilder constructor switches it to the
        /// drop-down list style.
        /// </summary>
        public DropDownListBuilder<TElement> AddDropDownList<TElement>(string id)
        {
            var comboBox = new ComboBox
                {
                    Name = ConstructControlId<ComboBox>(id)
                };
            var builder = new DropDownListBuilder<TElement>(comboBox);
            Add(builder);
            return builder;
        }

        /// <summary>
        /// GrowAndShrink with AutoSize lets the panel fit its content. When DebugMode, read through
        /// the parent chain, is on, the panel is tinted so its bounds are visible.
        /// </summary>
        public FlowLayoutPanelBuilder AddFlowLayoutPanel(DockStyle style, FlowDirection flowDirection)
        {
            var layoutPanel = new FlowLayoutPanel();
            layoutPanel.Dock = style;
            layoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            layoutPanel.AutoSize = true;
            layoutPanel.FlowDirection = flowDirection;
            if (DebugMode)
            {
                layoutPanel.BackColor = Color.AliceBlue;
            }
            var builder = new FlowLayoutPanelBuilder(layoutPanel);
            Add(builder);
            return builder;
        }

        public LabelBuilder AddLabel(string text)
        {
            var label = new Label
                {
                    Text = text,
                    AutoSize = true
                };
            var builder = new LabelBuilder(label);
            Add(builder);
            return builder;
        }

        public LabelBuilder AddLinkLabel(string text)
        {
            var linkLabel = new LinkLabel
                {
                    Text = text,
                    AutoSize = true
                };
            var builder = new LabelBuilder(linkLabel);
            Add(builder);
            return builder;
        }

        /// <summary>
        /// Details view is set so that columns added through ListViewBuilder show as a grid.
        /// </summary>
        public ListViewBuilder<TElement> AddListView<TElement>(string id)
        {
            var listView = new ListView
                {
                    Name = ConstructControlId<ListView>(id),
                    View = View.Details
                };
            var builder = new ListViewBuilder<TElement>(listView);
            Add(builder);
            return builder;
        }

        /// <summary>
        /// This is virtual so a form builder can keep the returned builder. The name is the id as
        /// given, without the type prefix the other Add methods use.
        /// </summary>
        public virtual MenuStripBuilder AddMenuStrip(string menuStripId)
        {
            var menuStrip = new MenuStripEx { Name = menuStripId };
            var builder = new MenuStripBuilder(menuStrip);
            Add(builder);
            return builder;
        }

        /// <summary>
        /// The panel name is used as given rather than passed through ConstructControlId.
        /// </summary>
        public PanelBuilder AddPanel(string panelName, DockStyle dockStyle)
        {
            var panel = new Panel
                {
                    Name = panelName,
                    Dock = dockStyle
                };
            var builder = new PanelBuilder(panel);
            Add(builder);
            return builder;
        }

        /// <summary>
        /// StretchImage scales any assigned image to the box's size.
        /// </summary>
        public CommonControlBuilder AddPictureBox(string id)
        {
            var picture = new PictureBox
                {
                    Name = ConstructControlId<PictureBox>(id),
                    SizeMode = PictureBoxSizeMode.StretchImage
                };
            var builder = new CommonControlBuilder(picture);
            Add(builder);
            return builder;
        }

        public RichTextBoxBuilder AddRichTextBox(string id)
        {
            // The name carries the RichTextBox prefix, so a lookup must use the
            // RichTextBox form of the id.
            var textBox = new RichTextBox
                {
                    Name = ConstructControlId<RichTextBox>(id)
                };
            var builder = new RichTextBoxBuilder(textBox);
            Add(builder);
            return builder;
        }

        public SplitContainerBuilder AddSplitContainer(string id, Orientation orientation)
        {
            var container = new SplitContainer
                {
                    Name = ConstructControlId<SplitContainer>(id),
                    Orientation = orientation
                };
            var builder = new SplitContainerBuilder(container);
            Add(builder);
            return builder;
        }

        public TabControlBuilder AddTabControl(string id)
        {
            var tabControl = new TabControl
                {
                    Name = ConstructControlId<TabControl>(id)
                };
            var builder = new TabControlBuilder(tabControl);
            Add(builder);
            return builder;
        }

        /// <summary>
        /// Column and row counts are set but no column or row styles, so cell sizing is left to the
        /// table's defaults or to later calls.
        /// </summary>
        public TableLayoutPanelBuilder AddTableLayoutPanel(DockStyle style, int cols, int rows)
        {
            var layoutPanel = new TableLayoutPanel();
            layoutPanel.Dock = style;
            layoutPanel.ColumnCount = cols;
            layoutPanel.RowCount = rows;
            layoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            layoutPanel.AutoSize = true;
            if (DebugMode)
            {
                layoutPanel.BackColor = Color.AliceBlue;
            }
            var builder = new TableLayoutPanelBuilder(layoutPanel);
            Add(builder);
            return builder;
        }

        public TextBoxBuilder AddTextBox(string id)
        {
            var textBox = new TextBox
                {
                    Name = ConstructControlId<TextBox>(id)
                };
            var builder = new TextBoxBuilder(textBox);
            Add(builder);
            return builder;
        }

        /// <summary>
        /// The browser gets no name, unlike most controls added here.
        /// </summary>
        public WebBrowserBuilder AddWebBrowser()
        {
            var webBrowser = new WebBrowser();
            var builder = new WebBrowserBuilder(webBrowser);
            Add(builder);
            return builder;
        }

        /// <summary>
        /// The control is detached from this container and disposed first, and only then is the
        /// builder dropped from the tracked children. The container is returned for chaining.
        /// </summary>
        public TContainerBuilder Remove(IBuilder builder)
        {
            builder.Undeploy(this);
            RemoveChild(builder);
            return (TContainerBuilder)this;
        }

        /// <summary>
        /// A child's Deploy calls this, and a derived class decides where the control goes.
        /// </summary>
        public abstract void AddChildControl(Control controlToAdd);

        public abstract T GetControl<T>(string id) where T: Control;

        public abstract void RemoveChildControl(Control control);

        /// <summary>
        /// Add calls this before the child deploys.
        /// </summary>
        protected abstract void AddChild(IBuilder child);

        /// <summary>
        /// Remove calls this after the child's control has been detached and disposed.
        /// </summary>
        protected abstract void RemoveChild(IBuilder builder);

        /// <summary>
        /// Joins the control type's short name and the id using the invariant culture, so a TextBox
        /// with id "Path" becomes "TextBoxPath". A null id yields just the type name.
        /// </summary>
        protected static string ConstructControlId<T>(string id) where T: Control
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}", typeof(T).Name, id);
        }
    }
}
