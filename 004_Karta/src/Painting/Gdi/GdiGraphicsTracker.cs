using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Karta.Painting.Gdi {
	/// <summary>
	/// Measures the extent of non-black pixels drawn on a bitmap.
	/// </summary>
	public class GdiGraphicsTracker {
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public Rectangle? MeasureExtentsOfGraphics(Bitmap bitmap) {
			var minX = int.MaxValue;
			var minY = int.MaxValue;
			var maxX = int.MinValue;
			var maxY = int.MinValue;
			for (var y = 0; y < bitmap.Height; y++) {
				for (var x = 0; x < bitmap.Width; x++) {
					var pixel = bitmap.GetPixel(x, y);
					// Alpha is masked off, so a transparent pixel with any colour counts as drawn
					// and an opaque black one does not.
					if ((pixel.ToArgb() & 0x00FFFFFF) != 0) {
						if (x < minX) minX = x;
						if (x > maxX) maxX = x;
						if (y < minY) minY = y;
						if (y > maxY) maxY = y;
					}
				}
			}
			// minX stays at int.MaxValue only if no pixel matched, so this alone detects an empty
			// image.
			if (minX == int.MaxValue) {
				return null;
			}
			else {
				// FromLTRB makes right and bottom exclusive, so one is added to include the last
				// drawn column and row.
				return Rectangle.FromLTRB(minX, minY, maxX + 1, maxY + 1);
			}
		}
	}
}
