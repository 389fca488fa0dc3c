/*
 * Caption-style label that spans its container's width and fills its background with a horizontal
 * gradient of the active caption colours. It draws its text twice, in white offset one pixel down
 * and right, then in black, for an embossed look. Its height follows the font: the preferred
 * height is the font height, and setting Font resizes the control to font height plus vertical
 * margin.
 */
namespace Deska.Controls
{
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	public class PanelLabel : Control
	{
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public PanelLabel()
		{
			ForeColor = SystemColors.ActiveCaptionText;
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			// Be able to span the whole container, that is why Width = proposedSize.Width 
			return new Size(proposedSize.Width, FontHeight);
		}

		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				Size = new Size(Width, FontHeight + Margin.Vertical);
			}
		}

		protected override System.Windows.Forms.Padding DefaultMargin { get { return new System.Windows.Forms.Padding(2, 2, 2, 2); } }

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			using (var b = new LinearGradientBrush(ClientRectangle, SystemColors.ActiveCaption,
												SystemColors.GradientActiveCaption, LinearGradientMode.Horizontal))
			{
				pevent.Graphics.FillRectangle(b, ClientRectangle);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			using (var b = new SolidBrush(Color.White))
			{
				// The white pass goes first so the black text drawn on top leaves only a one-pixel
				// white edge showing.
				e.Graphics.DrawString(Text, Font, b, Margin.Left + 1, Margin.Top + 1);
			}

			using (var b = new SolidBrush(Color.Black))
			{
				e.Graphics.DrawString(Text, Font, b, Margin.Left, Margin.Top);
			}
		}
	}
}
