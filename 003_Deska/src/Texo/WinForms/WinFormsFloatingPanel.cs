namespace Deska.Texo.WinForms
{
    #region Using Directives

    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    using Deska.EventHandling;
    using Deska.Theming;

    using log4net;

    #endregion

    /// <summary>
    /// A tool window owned by the main form that hosts one dockable view. Closing it by the user
    /// only hides it, so the view can be shown again; its position and size can be set at any time.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class WinFormsFloatingPanel : IFloatingPanel
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ITexoFactory texoFactory;

        private readonly Form form;

        private Action closedAction;

        private EventHandler<KeyPressedEventArgs> keyDownHandler;

        private object viewTag;

        public WinFormsFloatingPanel(ITexoFactory texoFactory, IThemeProvider themeProvider)
        {
            this.texoFactory = texoFactory;
            Theme theme = themeProvider.Theme;

            this.form = new Form();
            this.form.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.form.ShowInTaskbar = false;
            // Manual, so a position set by Move before the window is first shown is kept.
            this.form.StartPosition = FormStartPosition.Manual;
            // Keys pressed in any child control reach the form first.
            this.form.KeyPreview = true;
            this.form.Font = new Font(theme.MainFontFamilyName, theme.MainFontSize);
            this.form.FormClosing += this.OnFormClosing;
            this.form.KeyDown += this.OnKeyDown;
        }

        public int X
        {
            get { return this.form.Location.X; }
        }

        public int Y
        {
            get { return this.form.Location.Y; }
        }

        public int Width
        {
            get { return this.form.Width; }
        }

        public int Height
        {
            get { return this.form.Height; }
        }

        /// <summary>
        /// Shows the window, owned by the main form when one has been assigned, and brings it to
        /// the front.
        /// </summary>
        public void ActivateView(object view)
        {
            if (!this.form.Visible)
            {
                var mainForm = this.texoFactory.MainForm;
                if (mainForm != null && this.form.Owner == null)
                {
                    this.form.Owner = mainForm.NativeForm as Form;
                }

                this.form.Show();
            }

            this.form.Activate();
        }

        /// <summary>
        /// Closing a view that this panel does not host is a no-op.
        /// </summary>
        public void CloseView(object view)
        {
            if (view == this.viewTag)
            {
                this.form.Hide();
            }
        }

        public void Move(int x, int y, int width, int height)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Move ({0},{1},{2},{3})", x, y, width, height);
            }

            this.form.SetBounds(x, y, width, height);
        }

        /// <summary>
        /// The window hosts a single view: its title becomes the window caption, and a view that
        /// cannot be closed gets no close box.
        /// </summary>
        public ITexoPanel PrepareContentPanel(object tag, string panelTitle, bool canBeClosed)
        {
            this.viewTag = tag;
            this.form.Text = panelTitle;
            this.form.ControlBox = canBeClosed;

            ITexoPanel panel = this.texoFactory.CreatePanel();
            Control panelControl = ((IWinFormsTexoGuiElement)panel).Control;
            panelControl.Dock = DockStyle.Fill;
            this.form.Controls.Add(panelControl);
            return panel;
        }

        /// <summary>
        /// A missing image leaves the window's icon as it is.
        /// </summary>
        public void SetContentPanelIcon(string iconResourceId)
        {
            var image = this.texoFactory.GetImageResource(iconResourceId) as Bitmap;
            if (image != null)
            {
                this.form.Icon = Icon.FromHandle(image.GetHicon());
            }
        }

        public void SetContentPanelTitle(object tag, string panelTitle)
        {
            if (tag == this.viewTag)
            {
                this.form.Text = panelTitle;
            }
        }

        /// <summary>
        /// The action runs when the user closes the window.
        /// </summary>
        public void WhenClosed(Action closedAction)
        {
            this.closedAction = closedAction;
        }

        public void WhenKeyDown(EventHandler<KeyPressedEventArgs> handler)
        {
            this.keyDownHandler = handler;
        }

        /// <summary>
        /// A close by the user is turned into hiding, so the form and its view survive; closes for
        /// other reasons, such as the owner form closing, go ahead.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing)
            {
                return;
            }

            e.Cancel = true;
            this.form.Hide();
            if (this.closedAction != null)
            {
                this.closedAction();
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (this.keyDownHandler != null)
            {
                var keyPressedEventArgs = new KeyPressedEventArgs(e.KeyData);
                this.keyDownHandler(sender, keyPressedEventArgs);
                e.Handled = keyPressedEventArgs.Handled;
            }
        }
    }
}
