/*
 * Provides the base for composite blocks that combine several WinForms controls into one unit and
 * expose them through the same fluent builder interface as a single control. A derived block's
 * Deploy creates its controls under a parent container builder and assigns Parent and
 * InnerBuilder. Most fluent calls then forward to InnerBuilder and return the block itself cast to
 * TBlock, so chained calls keep the derived type. The forwarding calls, Dump and Dispose depend on
 * Deploy having run first, because InnerBuilder is null until then. DebugMode and OwnerForm are
 * read through Parent once it is set.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;
using Deska.FluentWindows;

namespace Deska.FluentWindows.BuildingBlocks
{
    /// <summary>
    /// TBlock is expected to be the deriving class itself; otherwise every (TBlock)(object)this
    /// cast below throws InvalidCastException.
    /// </summary>
    public abstract class BuildingBlockBase<TBlock, TInnerBuilder> :
        IFluentControlBuilder<TBlock>
        where TBlock : IFluentControlBuilder<TBlock>
        where TInnerBuilder : IFluentControlBuilder<TInnerBuilder>
    {
        /// <summary>
        /// Only consulted while no parent is set; see the DebugMode getter.
        /// </summary>
        private bool debugMode;
        private bool disposed;
        /// <summary>
        /// Assigned by the derived block's Deploy and disposed by Dispose(true).
        /// </summary>
        private TInnerBuilder innerBuilder;
        private IBuilder parent;

        public abstract void Deploy(IContainerControlBuilder parent);

        public abstract void Undeploy(IContainerControlBuilder parent);

        public bool DebugMode
        {
            get
            {
                // Once deployed, the parent's flag wins, so a whole builder tree shares one debug
                // setting; the local value matters only before Parent is assigned.
                if (parent != null)
                {
                    return parent.DebugMode;
                }
                return debugMode;
            }
            set { debugMode = value; }
        }

        public string Id
        {
            get { throw new NotSupportedException(); }
        }

        public Form OwnerForm
        {
            // Reads through the parent, so this throws NullReferenceException before Deploy sets
            // Parent.
            get { return parent.OwnerForm; }
        }

        public IBuilder Parent
        {
            get { return parent; }
            protected set { parent = value; }
        }

        public TBlock Anchor(AnchorStyles anchorStyles)
        {
            innerBuilder.Anchor(anchorStyles);
            // The cast goes through object because C# will not convert this directly to a generic
            // type parameter.
            return (TBlock) (object) this;
        }

        public TBlock AnchorAll()
        {
            innerBuilder.AnchorAll();
            return (TBlock) (object) this;
        }

        public TBlock AnchorAllButBottom()
        {
            innerBuilder.AnchorAllButBottom();
            return (TBlock) (object) this;
        }

        public TBlock Disable()
        {
            throw new NotImplementedException();
        }

        public TBlock Dock(DockStyle dockStyle)
        {
            innerBuilder.Dock(dockStyle);
            return (TBlock) (object) this;
        }

        public void Dump(TextWriter writer, int depth)
        {
            innerBuilder.Dump(writer, depth);
        }

        /// <summary>
        /// The base Id getter throws NotSupportedException, so this base version ends in that
        /// exception rather than returning null; a block can only be found through an override.
        /// </summary>
        public virtual TBuilder FindBuilder<TBuilder>(string id) where TBuilder : class, IBuilder
        {
            if (Id == id)
            {
                return (TBuilder) (object) this;
            }
            return null;
        }

        public TBlock Font(string familyName, float fontSize)
        {
            innerBuilder.Font(familyName, fontSize);
            return (TBlock) (object) this;
        }

        public virtual TBlock Hidden()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns null before Deploy, and throws InvalidCastException when the actual parent is
        /// not a TParent.
        /// </summary>
        public TParent GetParent<TParent>() where TParent : ContainerControlBuilder
        {
            return (TParent) (object) parent;
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public int Height
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Empty hook that derived blocks may override; the same holds for StoreProperties.
        /// </summary>
        public virtual void LoadProperties()
        {
        }

        public TBlock Location(int x, int y)
        {
            innerBuilder.Location(x, y);
            return (TBlock) (object) this;
        }

        public TBlock Margin(int all)
        {
            innerBuilder.Margin(all);
            return (TBlock) (object) this;
        }

        public TBlock Margin(int left, int top, int right, int bottom)
        {
            innerBuilder.Margin(left, top, right, bottom);
            return (TBlock) (object) this;
        }

        public TBlock OnLeave(EventHandler handler)
        {
            innerBuilder.OnLeave(handler);
            return (TBlock) (object) this;
        }

        public TBlock OnValidated(EventHandler handler)
        {
            innerBuilder.OnValidated(handler);
            return (TBlock) (object) this;
        }

        public TBlock OnValidating(CancelEventHandler handler)
        {
            innerBuilder.OnValidating(handler);
            return (TBlock) (object) this;
        }

        public TBlock Padding(int all)
        {
            innerBuilder.Padding(all);
            return (TBlock) (object) this;
        }

        public TBlock Padding(int left, int top, int right, int bottom)
        {
            innerBuilder.Padding(left, top, right, bottom);
            return (TBlock) (object) this;
        }

        public TBlock Size(int width, int height)
        {
            innerBuilder.Size(width, height);
            return (TBlock) (object) this;
        }

        public TBlock TabIndex(int value)
        {
            throw new NotImplementedException();
        }

        public virtual void StoreProperties()
        {
        }

        public virtual TBlock Text(string value)
        {
            innerBuilder.Text(value);
            return (TBlock) (object) this;
        }

        public TBlock Tooltip(string value)
        {
            throw new NotImplementedException();
        }

        public virtual TBlock Visible()
        {
            throw new NotImplementedException();
        }

        public TBlock SetWidth(int value)
        {
            innerBuilder.SetWidth(value);
            return (TBlock) (object) this;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated Dispose calls do nothing. innerBuilder is null if
        /// Deploy never ran, so disposing an undeployed block throws NullReferenceException here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    innerBuilder.Dispose();
                }

                disposed = true;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public int ControlTabIndex
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Derived blocks set this in Deploy, and every forwarding member above reads it.
        /// </summary>
        protected TInnerBuilder InnerBuilder
        {
            get { return innerBuilder; }
            set { innerBuilder = value; }
        }
    }
}
