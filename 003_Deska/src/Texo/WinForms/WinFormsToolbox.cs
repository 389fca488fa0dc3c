/*
 * Toolbox that creates buttons through the factory and puts their native ToolStripButtons on its
 * own ToolStrip, with the grip hidden and auto-size on. The factory must be a WinFormsTexoFactory
 * that creates WinFormsToolboxButton instances, because both are cast.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Drawing;

namespace Deska.Texo.WinForms {
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class WinFormsToolbox : WinFormsTexoGuiElementBase, IToolbox {
		
		readonly ITexoFactory factory;
		readonly ToolStrip toolStrip;

		public WinFormsToolbox(ITexoFactory factory) {
			this.factory = factory;
			toolStrip = new ToolStrip();
			toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip.AutoSize = true;
		}

		public override bool IsFluid {
			get { return false; }
			// Always reported as not fluid; setting it throws NotImplementedException.
			set { throw new NotImplementedException(); }
		}

		public override Control Control {
			get { return toolStrip; }
		}

		public IToolboxButton AddButton(string imageId, string tooltipTextId) {
			var button = (WinFormsToolboxButton)factory.CreateToolboxButton();
			// A missing resource or a non-Image result gives null, and the button then keeps no
			// image.
			var image = ((WinFormsTexoFactory)factory).GetImageResource(imageId, false) as Image;
			if (image != null)
				button.Image = image;
			// Texts are looked up by id through the factory rather than passed in directly.
			button.ToolTipText = factory.GetText(tooltipTextId);
			toolStrip.Items.Add(button.NativeButton);
			return button;
		}

		/// <summary>
		/// The title is set after the button is already on the strip, through the returned
		/// interface.
		/// </summary>
		public IToolboxButton AddButton(string imageId, string titleId, string tooltipTextId) {
			var result = AddButton(imageId, tooltipTextId);
			result.Title = factory.GetText(titleId);
			return result;
		}
	}
}
