/*
 * Places simple box labels. PlaceLabelIdeally casts each label to SimpleBoxLabel and wraps it in a
 * placement. The strategy holds no resources, so Dispose only sets its flag.
 */
using System;
using Valtenor.Cartography.AutoLabelPlacement;

namespace Karta.MapLabeling.AutoLabelPlacement
{
    public class SimpleBoxLabelPlacementStrategy : ILabelPlacementStrategy
    {
        private bool disposed;

        public ILabelPlacement PlaceLabelIdeally(ILabel label)
        {
            // The cast throws InvalidCastException for any other label type.
            return new SimpleBoxLabelPlacement((SimpleBoxLabel)label);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }
    }
}
