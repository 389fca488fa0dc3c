/*
 * Measures and places labels for named places. The constructor creates a name formatter.
 * SetStyling then stores the label width limit, name radius and icon size, and sets the
 * formatter's typeface. MeasureNameLabel uses those settings to size a name. PlaceLabelIdeally
 * wraps each PlaceLabel in its placement.
 */
using System;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry;
using Karta.Painting;

namespace Karta.MapLabeling.AutoLabelPlacement
{
    public class PlaceLabelPlacementStrategy : ILabelPlacementStrategy
    {
        private bool disposed;
        private readonly ITextFormatter nameTextFormatter;
        private readonly ITextFormatterFactory textFormatterFactory;

        private float maxNameLabelWidth;
        private float nameRadius;
        private float iconWidth;
        private float iconHeight;

        public PlaceLabelPlacementStrategy(ITextFormatterFactory textFormatterFactory)
        {
            this.textFormatterFactory = textFormatterFactory;
            nameTextFormatter = textFormatterFactory.CreateTextFormatter();
        }

        /// <summary>
        /// The icon size and name radius are set only by SetStyling and are 0 until it runs.
        /// </summary>
        public float IconWidth { get { return iconWidth; } }

        public float IconHeight { get { return iconHeight; } }

        public float NameRadius { get { return nameRadius; } }

        /// <summary>
        /// Call this before MeasureNameLabel. Until then the width limit is 0 and no typeface has
        /// been set on the formatter.
        /// </summary>
        public void SetStyling(PaintStyling nameStyling, float maxNameLabelWidth, float nameRadius, float iconWidth, float iconHeight)
        {
            this.maxNameLabelWidth = maxNameLabelWidth;
            this.nameRadius = nameRadius;
            this.iconWidth = iconWidth;
            this.iconHeight = iconHeight;

            nameTextFormatter.SetTypeface(nameStyling);
        }

        public IPointF2 MeasureNameLabel(string name)
        {
            // The text is laid out from 0,0 with near alignment and a width limit of
            // maxNameLabelWidth. The size returned is the box's DeltaX and DeltaY.
            Bounds2 size = nameTextFormatter.MeasureText(name, 0, 0, maxNameLabelWidth, Alignment.Near, Alignment.Near);
            return new PointF2((float)size.DeltaX, (float)size.DeltaY);
        }

        public ILabelPlacement PlaceLabelIdeally(ILabel label)
        {
            // Throws InvalidCastException if the label is not a PlaceLabel.
            return new PlaceLabelPlacement((PlaceLabel)label);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing once the formatter has been destroyed.
            if (!disposed)
            {
                if (disposing)
                {
                    // The formatter is released only on an explicit Dispose.
                    textFormatterFactory.Destroy(nameTextFormatter);
                }
                disposed = true;
            }
        }
    }
}
