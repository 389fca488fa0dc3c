using Valtenor.Imaging.Algorithms.Filtering;
using Karta.Painting;
using Karta.Painting.Gdi;

namespace Karta.MapPainting
{
	/// <summary>
	/// A workflow instruction that performs the filtering of image buffer.
	/// </summary>
	public class FilterBufferWorkflowInstruction : IMapPaintingWorkflowInstruction
	{
		private readonly string bufferName;

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterBufferWorkflowInstruction"/> class.
		/// </summary>
		/// <param name="bufferName">Name of the buffer to be filtered (typically top-most buffer).</param>
		public FilterBufferWorkflowInstruction(string bufferName)
		{
			this.bufferName = bufferName;
		}

		/// <summary>
		/// Executes the actions for rendering buffer using the specified painter.
		/// </summary>
		/// <param name="painter">The painter.</param>
		public void Execute(IPainter painter)
		{
			// This instruction only works with a GDI painter; any other painter type makes the
			// cast throw InvalidCastException.
			var gdiPainter = (IGdiPainter)painter;
			// A missing buffer is not an error, and the step does nothing.
			if (!gdiPainter.HasBuffer(bufferName))
				return;

			var buffer = gdiPainter.GetBuffer(bufferName);
			// The buffer's bitmap is replaced by the filter's result rather than changed in place.
			buffer.Bitmap = FilterBitmap(buffer.Bitmap);
		}

		private static System.Drawing.Bitmap FilterBitmap(System.Drawing.Bitmap bitmap)
		{
			var filter = new GaussianBlurFilter();
			var settings = new ImageFilterSettings();
			// A fixed blur strength of 4 is used on every buffer; it cannot be configured.
			settings.FilterAmount = 4;

			return filter.FilterImage(bitmap, settings);
		}
	}
}
