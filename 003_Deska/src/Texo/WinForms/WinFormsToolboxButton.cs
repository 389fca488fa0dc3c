/*
 * Exposes a ToolStripButton through IToolboxButton, passing visibility, enabled state, text,
 * tooltip, image and font straight to it. Margin and padding are converted side by side between
 * Padding and System.Windows.Forms.Padding. NativeButton is what the toolbox adds to its strip.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Drawing;

namespace Deska.Texo.WinForms {
	/// <summary>Wrapping class around ToolStripButton.</summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class WinFormsToolboxButton : IToolboxButton {
		readonly ToolStripButton button;

		public WinFormsToolboxButton() {
			button = new ToolStripButton();
			button.AutoSize = true;
		}

		public object NativeControl { get { return button; } }

		/// <summary>
		/// Both accessors throw NotImplementedException.
		/// </summary>
		public int BackgroundColor {
			[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
			get {
				throw new NotImplementedException();
			}
			set {
				throw new NotImplementedException();
			}
		}

		public bool IsFluid {
			get {
				return false;
			}
			set {
				// Fixed as not fluid; any assignment throws InvalidOperationException.
				throw new InvalidOperationException();
			}
		}

		public bool IsVisible {
			get {
				return button.Visible;
			}
			set {
				button.Visible = value;
			}
		}

		public Padding ElementMargin {
			get {
				// Each side is copied into a new value, so changing the returned value does not
				// touch the button.
				return new Padding(button.Margin.Left, button.Margin.Top, button.Margin.Right, button.Margin.Bottom);
			}
			set {
				button.Margin = new System.Windows.Forms.Padding(value.Left, value.Top, value.Right, value.Bottom);
			}
		}

		public Padding ElementPadding {
			get {
				return new Padding(button.Padding.Left, button.Padding.Top, button.Padding.Right, button.Padding.Bottom);
			}
			set {
				button.Padding = new System.Windows.Forms.Padding(value.Left, value.Top, value.Right, value.Bottom);
			}
		}

		public ToolStripButton NativeButton {
			get { return button; }
		}

		public Image Image {
			set {
				button.Image = value;
				// Scaling is turned off so the image is drawn at its own size rather than fitted
				// to the strip.
				button.ImageScaling = ToolStripItemImageScaling.None;
			}
			get { return button.Image; }
		}

		public bool IsEnabled {
			get { return button.Enabled; }
			set { button.Enabled = value; }
		}

		public string Title {
			get { return button.Text; }
			set { button.Text = value; }
		}

		public string ToolTipText {
			get { return button.ToolTipText; }
			set { button.ToolTipText = value; }
		}

		public void SetFont(string fontFamilyName, float fontSize, bool bold) {
			// A new Font is built on each call; the style is bold or regular only.
			button.Font = new Font(fontFamilyName, fontSize, bold ? FontStyle.Bold : FontStyle.Regular);
		}

		public void WhenClicked(EventHandler handler) {
			// Handlers add up: the same handler passed twice runs twice per click.
			button.Click += handler;
		}
	}
}
