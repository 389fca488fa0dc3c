/*
 * Measures peak name and elevation labels and produces peak label placements. The constructor
 * takes two text formatters from one factory, one for each kind of label. SetStyling then sets
 * their typefaces, along with the name width limit and the radii and symbol size that the
 * properties expose, so it should run before any measuring. Dispose hands both formatters back to
 * the same factory.
 */
using System;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Karta.Painting;

namespace Karta.MapLabeling.AutoLabelPlacement {
    public class PeakLabelPlacementStrategy : ILabelPlacementStrategy, IDisposable {
        private bool disposed;
        private readonly ITextFormatter nameTextFormatter;
        private readonly ITextFormatter elevationTextFormatter;
        private readonly ITextFormatterFactory textFormatterFactory;
        private float maxNameLabelWidth;
        private float peakNameRadius;
        private float peakElevationRadius;
        private float peakSymbolWidth;
        private float peakSymbolHeight;

        public PeakLabelPlacementStrategy(ITextFormatterFactory textFormatterFactory) {
            this.textFormatterFactory = textFormatterFactory;
            this.nameTextFormatter = textFormatterFactory.CreateTextFormatter();
            this.elevationTextFormatter = textFormatterFactory.CreateTextFormatter();
        }

        public float PeakSymbolWidth {
            get { return peakSymbolWidth; }
        }

        public float PeakSymbolHeight {
            get { return peakSymbolHeight; }
        }

        public float PeakNameRadius {
            get { return peakNameRadius; }
        }

        public float PeakElevationRadius {
            get { return peakElevationRadius; }
        }

        public void SetStyling(PaintStyling peakNameStyling, PaintStyling peakElevationStyling, float maxNameLabelWidth, float peakNameRadius, float peakElevationRadius, float peakSymbolWidth, float peakSymbolHeight) {
            this.maxNameLabelWidth = maxNameLabelWidth;
            this.peakNameRadius = peakNameRadius;
            this.peakElevationRadius = peakElevationRadius;
            this.peakSymbolWidth = peakSymbolWidth;
            this.peakSymbolHeight = peakSymbolHeight;

            nameTextFormatter.SetTypeface(peakNameStyling);
            elevationTextFormatter.SetTypeface(peakElevationStyling);
        }

        public IPointF2 MeasureNameLabel(string name) {
            // Measuring at the origin makes the bounds' extents the label's width and height. The
            // width limit from SetStyling lets long names wrap, so a narrower limit can give a
            // taller label.
            Bounds2 labelBounds = nameTextFormatter.MeasureText(name, 0, 0, maxNameLabelWidth, Alignment.Near, Alignment.Near);
            return new PointF2((float) labelBounds.DeltaX, (float) labelBounds.DeltaY);
        }

        public IPointF2 MeasureElevationLabel(string peakElevation) {
            // Passing float.MaxValue as the width means the elevation text has no width limit.
            Bounds2 labelBounds = elevationTextFormatter.MeasureText(peakElevation, 0, 0, float.MaxValue, Alignment.Near, Alignment.Near);
            return new PointF2((float) labelBounds.DeltaX, (float) labelBounds.DeltaY);
        }

        public ILabelPlacement PlaceLabelIdeally(ILabel label) {
            // A label that is not a PeakLabel makes this cast throw InvalidCastException.
            return new PeakLabelPlacement((PeakLabel) label);
        }

        #region IDisposable interface

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag turns repeat calls into no-ops, so each formatter is destroyed at most
        /// once. When disposing is false, only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!this.disposed) {
                if (disposing) {
                    this.textFormatterFactory.Destroy(nameTextFormatter);
                    this.textFormatterFactory.Destroy(elevationTextFormatter);
                }
                disposed = true;
            }
        }

        #endregion
    }
}
