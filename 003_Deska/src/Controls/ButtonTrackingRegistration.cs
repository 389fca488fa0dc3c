/*
 * Immutable record of one hover-tracked button. It holds the button's hit rectangle, the rectangle
 * where its image is drawn, the image itself and an opaque tag, all set once in the constructor
 * and exposed read-only.
 */
namespace Deska.Controls
{
	using System.Drawing;

	public class ButtonTrackingRegistration
	{
		private Rectangle buttonRect;
		private Rectangle imageRect;
		private Image buttonImage;
		private object tag;

		public ButtonTrackingRegistration(object tag, Rectangle buttonRect, Rectangle imageRect, Image buttonImage)
		{
			this.tag = tag;
			this.buttonRect = buttonRect;
			this.imageRect = imageRect;
			this.buttonImage = buttonImage;
		}

		public object Tag { get { return tag; } }
		public Rectangle ButtonRect { get { return buttonRect; } }
		public Rectangle ImageRect { get { return imageRect; } }
		public Image ButtonImage { get { return buttonImage; } }
	}
}
