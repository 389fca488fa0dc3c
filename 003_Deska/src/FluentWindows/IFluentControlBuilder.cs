using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    /// <summary>
    /// Fluent settings shared by control builders and building blocks; each returns the builder
    /// itself, typed as TBuilder, so chains keep the concrete builder's methods.
    /// </summary>
    public interface IFluentControlBuilder<TBuilder> : IBuilder
    {
        int Height { get; }

        int ControlTabIndex { get; set; }

        TBuilder Anchor(AnchorStyles anchorStyles);

        TBuilder AnchorAll();

        TBuilder AnchorAllButBottom();

        TBuilder Disable();

        TBuilder Dock(DockStyle dockStyle);

        TBuilder Font(string familyName, float fontSize);

        TBuilder Hidden();

        TBuilder Visible();

        TBuilder Location(int x, int y);

        TBuilder Margin(int all);

        TBuilder Margin(int left, int top, int right, int bottom);

        TBuilder Padding(int all);

        TBuilder Padding(int left, int top, int right, int bottom);

        TBuilder OnLeave(EventHandler handler);

        TBuilder OnValidated(EventHandler handler);

        TBuilder OnValidating(CancelEventHandler handler);

        TBuilder Size(int width, int height);

        TBuilder SetWidth(int value);

        TBuilder TabIndex(int value);

        TBuilder Text(string value);

        TParent GetParent<TParent>() where TParent : ContainerControlBuilder;
    }
}
