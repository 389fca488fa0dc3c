/*
 * Sets up the automatic placer for point text labels. The constructor creates a text formatter
 * from the factory and sets its typeface from the label style. MeasureLabelSize uses that
 * formatter to turn a label's text into a width and height. PlaceLabelIdeally wraps a
 * PointTextElementLabel in its placement. Dispose hands the formatter back to the factory.
 */
using System;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;

namespace Karta.MapElements
{
    public class PointTextElementPlacementStrategy : ILabelPlacementStrategy
    {
        private bool disposed;
        private Painting.ITextFormatter textFormatter;
        private readonly Painting.ITextFormatterFactory textFormatterFactory;
        private readonly Alignment horizontalAlignment;
        private readonly Alignment verticalAlignment;

        public PointTextElementPlacementStrategy(Painting.ITextFormatterFactory textFormatterFactory,
                                                 PaintStyling labelStyle,
                                                 Alignment horizontalAlignment,
                                                 Alignment verticalAlignment)
        {
            this.textFormatterFactory = textFormatterFactory;
            this.horizontalAlignment = horizontalAlignment;
            this.verticalAlignment = verticalAlignment;
            // The strategy owns this formatter from here until Dispose, which passes it back to
            // the same factory that made it.
            textFormatter = textFormatterFactory.CreateTextFormatter();
            textFormatter.SetTypeface(labelStyle);
        }

        public Alignment HorizontalAlignment { get { return horizontalAlignment; } }

        public Alignment VerticalAlignment { get { return verticalAlignment; } }

        public IPointF2 MeasureLabelSize(string text)
        {
            // The width limit is int.MaxValue, where PlaceLabelPlacementStrategy uses a configured
            // maximum. The origin is 0,0, so only the box's extents matter.
            Bounds2 bbox = textFormatter.MeasureText(text, 0, 0, int.MaxValue, Alignment.Center, Alignment.Center);
            // For example, a box from (0,0) to (40,12) gives the size (40,12). The doubles are
            // narrowed to float.
            return new PointF2((float)bbox.DeltaX, (float)bbox.DeltaY);
        }

        public ILabelPlacement PlaceLabelIdeally(ILabel label)
        {
            // The cast throws InvalidCastException for any label that is not a
            // PointTextElementLabel.
            return new PointTextElementLabelPlacement((PointTextElementLabel)label);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing, so the formatter is destroyed at
            // most once.
            if (!disposed)
            {
                // The formatter is released only on an explicit Dispose, not on the finalizer
                // path.
                if (disposing)
                {
                    textFormatterFactory.Destroy(textFormatter);
                }
                disposed = true;
            }
        }
    }
}
