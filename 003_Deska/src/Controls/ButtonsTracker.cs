/*
 * Tracks image buttons painted on a control and redraws their hover highlighting as the mouse
 * moves. The owning control clears and re-registers its buttons on each paint, then forwards mouse
 * positions to HandleMouseMovement. That method paints the button under the pointer highlighted
 * and the previously highlighted one plain. It draws straight onto the control through
 * CreateGraphics instead of waiting for the next paint. The highlighted button is remembered by
 * its index in the registration list.
 */
namespace Deska.Controls
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	public class ButtonsTracker
	{
		private readonly Control control;
		private List<ButtonTrackingRegistration> buttons = new List<ButtonTrackingRegistration>();
		/// <summary>
		/// Index into buttons of the button currently drawn highlighted, or null when none is; it
		/// lets repeated moves over the same button skip redrawing.
		/// </summary>
		private int? lastButtonHighlightedIndex;

		public ButtonsTracker(Control control)
		{
			this.control = control;
		}

		private ButtonTrackingRegistration LastButtonHighlighted
		{
			get
			{
				return buttons[lastButtonHighlightedIndex.Value];
			}
		}

		public void Clear()
		{
			buttons.Clear();
		}

		public void RegisterButton(Rectangle buttonRect, Rectangle imageRect, Image image)
		{
			buttons.Add(new ButtonTrackingRegistration(null, buttonRect, imageRect, image));
		}

		/// <summary>
		/// Linear search in registration order: the first button whose rectangle contains the point
		/// wins, so overlapping buttons resolve to the earliest registered. Returns null when
		/// nothing is hit.
		/// </summary>
		public ButtonTrackingRegistration FindButton(Point mouseLocation)
		{
			foreach (var item in buttons)
			{
				if (item.ButtonRect.Contains(mouseLocation))
				{
					return item;
				}
			}

			return null;
		}

		public void HandleMouseMovement(Point mouseLocation)
		{
			var index = 0;
			foreach (var item in buttons)
			{
				if (item.ButtonRect.Contains(mouseLocation))
				{
					if (lastButtonHighlightedIndex.HasValue && ReferenceEquals(item, LastButtonHighlighted))
					{
						return;
					}

					using (var g = control.CreateGraphics())
					{
						if (lastButtonHighlightedIndex.HasValue)
						{
							DrawImageButton(g, LastButtonHighlighted.ButtonRect, LastButtonHighlighted.ButtonImage, LastButtonHighlighted.ImageRect, false);
						}

						DrawImageButton(g, item.ButtonRect, item.ButtonImage, item.ImageRect, true);

						lastButtonHighlightedIndex = index;
					}

					return;
				}

				index++;
			}

			// The pointer is over no button, so un-highlight the previous one, if any, and forget
			// it.
			if (lastButtonHighlightedIndex.HasValue)
			{
				using (var g = control.CreateGraphics())
				{
					DrawImageButton(g, LastButtonHighlighted.ButtonRect, LastButtonHighlighted.ButtonImage, LastButtonHighlighted.ImageRect, false);

					lastButtonHighlightedIndex = null;
				}
			}
		}

		/// <summary>
		/// Fills the whole button rectangle, with the gradient active-caption colour when hoverOnly
		/// is true and the button-face colour otherwise. It then draws the image unscaled at
		/// imageRect's top-left corner; imageRect's size plays no part.
		/// </summary>
		public static void DrawImageButton(Graphics g, Rectangle buttonRect, Image image, Rectangle imageRect, bool hoverOnly)
		{
			if (hoverOnly)
			{
				g.FillRectangle(SystemBrushes.GradientActiveCaption, buttonRect);
			}
			else
			{
				g.FillRectangle(SystemBrushes.ButtonFace, buttonRect);
			}
			g.DrawImageUnscaled(image, imageRect.X, imageRect.Y);
		}
	}
}
