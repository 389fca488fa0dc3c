using Karta.MapProjections.Epsg3787;
using Valtenor.Cartography.Printing;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;
using Xunit;

namespace Tests.Valtenor
{
    public class LinearPrintingBoundsTests
    {
        private static LinearPrintingBounds CreateBounds()
        {
            // The Slovene grid (3794) projection the program uses, linear and with a flipped Y axis.
            var projection = new Epsg3787Projection(new SrsTransformationService(new SrsRegistry(null)));
            return (LinearPrintingBounds)projection.CreatePrintingBounds();
        }

        [Fact]
        public void PaperAndScaleGiveTheMapAreaThePaperCovers()
        {
            LinearPrintingBounds bounds = CreateBounds();
            var paper = new Paper { Size = new PaperSizesRegistry().GetType("A4"), Orientation = PaperOrientation.Landscape };

            bounds.SetPaperAndMapScale(paper, 25000, new PointD2(460000, 100000));

            // 297 mm at 1:25 000 is 7425 m of map (up to the rounding to whole pixels at 100 dpi).
            Assert.InRange(bounds.MapBounds.DeltaX, 7425 - 10, 7425 + 10);
            Assert.InRange(bounds.MapBounds.DeltaY, 5250 - 10, 5250 + 10);
            Assert.True(bounds.MapBounds.IsInside(460000, 100000));
        }

        [Fact]
        public void BitmapGeorefOfAPrintStartsAtTheTopLeftCorner()
        {
            LinearPrintingBounds bounds = CreateBounds();
            bounds.SetBoundsUsingRectangularGeometryBounds(new RectangularGeometryBounds(3794, 460000, 100000, 462000, 103000));
            // The bounds read back carry the projection's SRID, so they can be set again.
            bounds.SetBoundsUsingRectangularGeometryBounds((RectangularGeometryBounds)bounds.GeoBounds);

            PrintingProjectionData printing = bounds.ConstructPrintingProjection(200, null, null, null, 1f);
            BitmapGeorefData georef = printing.Projection.ConstructBitmapGeoref(null, null);

            // 10 m cells; rows run down from the top edge, so the first cell centre lies 5 m below it.
            Assert.Equal(10, georef.CellWidth, 6);
            Assert.Equal(-10, georef.CellHeight, 6);
            Assert.Equal(460005, georef.Origin.X, 3);
            Assert.Equal(102995, georef.Origin.Y, 3);
        }
    }
}
