/*
 * Draws a highlight frame inset by a fixed padding: a 9-wide translucent yellow outline with round
 * joins, under a 1-pixel dotted black outline. The frame is redrawn on resize, the control skips
 * background painting, and it raises no events.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Karta.WinForms
{
	public class MapElementHighlightControl : UserControl
	{
		private Pen blackPen;
		private Pen whitePen;
		private readonly int padding;
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		private readonly MapDisplayControl parentControl;

		public MapElementHighlightControl(MapDisplayControl parentControl, int padding)
		{
			this.parentControl = parentControl;
			this.padding = padding;

			SetStyle(ControlStyles.ResizeRedraw, true);
			blackPen = new Pen(Color.Black, 1);
			blackPen.DashStyle = DashStyle.Dot;
			whitePen = new Pen(Color.FromArgb(160, 255, 255, 0), 9);
			whitePen.LineJoin = LineJoin.Round;
		}

		/// <summary>
		/// Returning false stops this control from raising any of its events.
		/// </summary>
		protected override bool CanRaiseEvents
		{
			get { return false; }
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Both rectangles share one inset; for example, padding 5 on a 100×60 control gives a
		/// frame at (5,5) sized 90×50.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			e.Graphics.DrawRectangle(whitePen, ClientRectangle.X + padding, ClientRectangle.Y + padding,
			                         ClientRectangle.Width - padding*2,
			                         ClientRectangle.Height - padding*2);
			e.Graphics.DrawRectangle(blackPen, ClientRectangle.X + padding, ClientRectangle.Y + padding,
			                         ClientRectangle.Width - padding*2,
			                         ClientRectangle.Height - padding*2);
		}
	}
}
