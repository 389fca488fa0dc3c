/*
 * Wraps one WinForms control in a fluent builder. Each setter changes the control and returns the
 * builder cast to its concrete type, so calls chain without losing a subclass's own methods. The
 * builder joins a tree through Deploy, which records the parent container and asks it to add the
 * control, and leaves it through Undeploy, which removes and disposes the control. Debug mode and
 * the owning form are resolved by walking up the parent links, and disposing the builder disposes
 * its control.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class ControlBuilder<TBuilder> : IFluentControlBuilder<TBuilder> where TBuilder: ControlBuilder<TBuilder>
    {
        /// <summary>
        /// This is null only when a subclass uses the protected constructor and has not yet
        /// assigned Control. Most members use it without checking.
        /// </summary>
        private Control control;

        /// <summary>
        /// Read only while no parent is set; see DebugMode.
        /// </summary>
        private bool debugMode;

        private bool disposed;

        private IBuilder parent;

        /// <summary>
        /// Null is rejected at once so the fluent setters can rely on a control being present.
        /// </summary>
        public ControlBuilder(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            this.control = control;
        }

        /// <summary>
        /// Leaves the control null until a subclass assigns it through the protected Control
        /// setter.
        /// </summary>
        protected ControlBuilder() { }

        /// <summary>
        /// The cast to TBuilder holds because the constraint requires TBuilder to derive from this
        /// class, and the builders here pass their own type.
        /// </summary>
        public TBuilder Anchor(AnchorStyles anchorStyles)
        {
            control.Anchor = anchorStyles;
            return (TBuilder)this;
        }

        public TBuilder AnchorAll()
        {
            return Anchor(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
        }

        public TBuilder AnchorAllButBottom()
        {
            return Anchor(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        }

        public TBuilder Disable()
        {
            Control.Enabled = false;
            return (TBuilder)this;
        }

        public TBuilder Enable()
        {
            Control.Enabled = true;
            return (TBuilder)this;
        }

        public virtual TBuilder AutoSize(bool value)
        {
            Control.AutoSize = value;
            return (TBuilder)this;
        }

        public TBuilder BackColor(Color color)
        {
            control.BackColor = color;
            return (TBuilder)this;
        }

        /// <summary>
        /// Accepts any string that ColorTranslator.FromHtml understands, such as "#FF0000" or a
        /// known color name. An unparseable string throws from that call.
        /// </summary>
        public TBuilder BackColor(string htmlColor)
        {
            control.BackColor = ColorTranslator.FromHtml(htmlColor);
            return (TBuilder)this;
        }

        public Control Control
        {
            get
            {
                return control;
            }
            protected set
            {
                control = value;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Of the setters, only this one checks for a missing control, so it throws
        /// InvalidOperationException instead of NullReferenceException.
        /// </summary>
        public TBuilder Dock(DockStyle dockStyle)
        {
            AssertControlExists();
            control.Dock = dockStyle;
            return (TBuilder)this;
        }

        /// <summary>
        /// The parent is stored first, so DebugMode and OwnerForm resolve through it from here on.
        /// The parent then places the control through AddChildControl.
        /// </summary>
        public virtual void Deploy(IContainerControlBuilder parent)
        {
            this.parent = parent;
            parent.AddChildControl(control);
        }

        /// <summary>
        /// Writes one line indented by one tab per depth level. For example, depth 2 and a button
        /// named ButtonOk give two tabs followed by "Button (ButtonOk)".
        /// </summary>
        public virtual void Dump(TextWriter writer, int depth)
        {
            writer.Write(new string('\t', depth));
            writer.WriteLine("{0} ({1})", control.GetType().Name, control.Name);
        }

        public virtual TFindBuilder FindBuilder<TFindBuilder>(string id) where TFindBuilder : class, IBuilder
        {
            if (Id == id)
            {
                return (TFindBuilder)(object)this;
            }

            return null;
        }

        public TBuilder Font(string familyName, float fontSize)
        {
            control.Font = new Font(familyName, fontSize);
            return (TBuilder)this;
        }

        /// <summary>
        /// Scales the current size and keeps the font family, so a factor of 1.5 on a 9-point font
        /// gives 13.5 points. The new font uses the regular style, so any bold or italic is
        /// dropped.
        /// </summary>
        public TBuilder FontSize(double factor)
        {
            control.Font = new Font(control.Font.FontFamily, (float)(control.Font.Size * factor));
            return (TBuilder)this;
        }

        public TBuilder Hidden()
        {
            control.Visible = false;
            return (TBuilder)this;
        }

        /// <summary>
        /// The setter rebuilds Size so that changing the height keeps the current width.
        /// </summary>
        public int Height
        {
            get
            {
                return control.Size.Height;
            }
            set
            {
                control.Size = new Size(control.Size.Width, value);
            }
        }

        public string Id
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public int ControlTabIndex
        {
            get
            {
                return control.TabIndex;
            }
            set
            {
                control.TabIndex = value;
            }
        }

        /// <summary>
        /// Whenever a parent is set, the parent's DebugMode is reported instead, so the value
        /// stored here matters only on a builder without a parent.
        /// </summary>
        public bool DebugMode
        {
            get
            {
                return parent != null ? parent.DebugMode : debugMode;
            }
            set
            {
                debugMode = value;
            }
        }

        /// <summary>
        /// This is a direct cast: a parent of another type throws InvalidCastException, and a
        /// missing parent yields null.
        /// </summary>
        public TParent GetParent<TParent>() where TParent : ContainerControlBuilder
        {
            return (TParent)parent;
        }

        public IBuilder Parent
        {
            get
            {
                return parent;
            }
            protected set
            {
                parent = value;
            }
        }

        /// <summary>
        /// LoadProperties and StoreProperties do nothing here; subclasses may override them.
        /// </summary>
        public virtual void LoadProperties()
        {
        }

        public TBuilder Location(int x, int y)
        {
            control.Location = new Point(x, y);
            return (TBuilder)this;
        }

        public TBuilder Margin(int all)
        {
            control.Margin = new Padding(all);
            return (TBuilder)this;
        }

        public TBuilder Margin(int left, int top, int right, int bottom)
        {
            control.Margin = new Padding(left, top, right, bottom);
            return (TBuilder)this;
        }

        public TBuilder OnEnter(EventHandler handler)
        {
            Control.Enter += handler;
            return (TBuilder)this;
        }

        public TBuilder OnKeyDown(KeyEventHandler handler)
        {
            Control.KeyDown += handler;
            return (TBuilder)this;
        }

        public TBuilder OnKeyPress(KeyPressEventHandler handler)
        {
            Control.KeyPress += handler;
            return (TBuilder)this;
        }

        public TBuilder OnKeyUp(KeyEventHandler handler)
        {
            Control.KeyUp += handler;
            return (TBuilder)this;
        }

        public TBuilder OnLeave(EventHandler handler)
        {
            Control.Leave += handler;
            return (TBuilder)this;
        }

        public TBuilder OnValidated(EventHandler handler)
        {
            Control.Validated += handler;
            return (TBuilder)this;
        }

        public TBuilder OnValidating(CancelEventHandler handler)
        {
            Control.Validating += handler;
            return (TBuilder)this;
        }

        public TBuilder Padding(int all)
        {
            control.Padding = new Padding(all);
            return (TBuilder)this;
        }

        public TBuilder Padding(int left, int top, int right, int bottom)
        {
            control.Padding = new Padding(left, top, right, bottom);
            return (TBuilder)this;
        }

        public TBuilder Size(int width, int height)
        {
            control.Size = new Size(width, height);
            return (TBuilder)this;
        }

        public virtual void StoreProperties()
        {
        }

        public TBuilder TabIndex(int value)
        {
            control.TabIndex = value;
            return (TBuilder)this;
        }

        public TBuilder Text(string value)
        {
            control.Text = value;
            return (TBuilder)this;
        }

        public object Tag
        {
            get
            {
                return control.Tag;
            }
            set
            {
                control.Tag = value;
            }
        }

        /// <summary>
        /// The control is removed from the parent and disposed, but the stored parent link is left
        /// unchanged.
        /// </summary>
        public void Undeploy(IContainerControlBuilder parent)
        {
            parent.RemoveChildControl(control);
            control.Dispose();
        }

        public TBuilder Visible()
        {
            control.Visible = true;
            return (TBuilder)this;
        }

        public int Width
        {
            get
            {
                return control.Size.Width;
            }
            set
            {
                // Rebuilds Size so that changing the width keeps the current height.
                control.Size = new Size(value, control.Size.Height);
            }
        }

        public TBuilder SetWidth(int value)
        {
            control.Width = value;
            return (TBuilder)this;
        }

        /// <summary>
        /// Resolves by asking the parent, so it needs a parent unless a subclass overrides it, as
        /// the form builder does by returning its own form.
        /// </summary>
        public virtual Form OwnerForm
        {
            get
            {
                return parent.OwnerForm;
            }
        }

        protected void AssertControlExists()
        {
            if (control == null)
            {
                throw new InvalidOperationException(@"Control is not set.");
            }
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. Only a call with true disposes the
        /// control and runs DisposeOfNativeResources; a call with false just marks the builder as
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (control != null)
                    {
                        control.Dispose();
                    }

                    DisposeOfNativeResources();
                }

                disposed = true;
            }
        }

        /// <summary>
        /// An empty hook for subclasses, run from Dispose(true) after the control has been
        /// disposed.
        /// </summary>
        protected virtual void DisposeOfNativeResources()
        {
        }
    }
}
