/*
 * Small flat 16x16 button with a transparent background that swaps between two themed images on
 * hover. Both images are loaded through the Texo factory from resource names in the Theme. They
 * are held in an ImageList, index 0 for the normal state and 1 for hover, and mouse enter and
 * leave switch ImageIndex between them.
 */
namespace Deska.Controls.GarbenorTabs
{
	using System.Drawing;
	using System.Security.Permissions;
	using System.Windows.Forms;

	using Deska.Texo;
	using Deska.Theming;

	public class CloseButton : Button
	{
		private readonly ImageList images = new ImageList();

		public CloseButton(ITexoFactory texoFactory, Theme theme)
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.Opaque, true);
			SetStyle(ControlStyles.ResizeRedraw, true);

			Text = string.Empty;
			BackColor = Color.Transparent;
			TabStop = false;
			UseCompatibleTextRendering = true;

			var defaultImage = (Image)texoFactory.GetImageResource(theme.TabCloseButtonDefaultImageResource, true);
			var hoverImage = (Image)texoFactory.GetImageResource(theme.TabCloseButtonHoverImageResource, true);
			images.Images.Add(defaultImage);
			images.Images.Add(hoverImage);
			ImageList = images;
			ImageIndex = 0;

			AutoSize = false;
			Size = new Size(16, 16);
			FlatStyle = FlatStyle.Flat;
			FlatAppearance.BorderSize = 0;
			FlatAppearance.MouseOverBackColor = Color.Blue;
			Padding = new System.Windows.Forms.Padding(0);
		}

		/// <summary>
		/// The getter always returns true and the setter discards its value, including the
		/// assignment made in the constructor.
		/// </summary>
		public override bool AutoSize
		{
			get { return true; }
			set { }
		}

		protected override CreateParams CreateParams
		{
			[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= 0x20; // WS_EX_TRANSPARENT: Don't erase the background.
				return cp;
			}
		}

		/// <summary>
		/// Empty override: the base handler is not called, so the GotFocus event is not raised.
		/// </summary>
		protected override void OnGotFocus(System.EventArgs e)
		{
		}

		/// <summary>
		/// The base handler is not called here or in OnMouseLeave, so the MouseEnter and MouseLeave
		/// events are not raised; only the image changes.
		/// </summary>
		protected override void OnMouseEnter(System.EventArgs e)
		{
			ImageIndex = 1;
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			ImageIndex = 0;
		}

		/// <summary>
		/// Nothing is painted as background, so the area behind the image is left as it is.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}
	}
}
