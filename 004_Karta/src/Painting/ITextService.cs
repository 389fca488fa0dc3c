/*
 * Disposable base for text services: set the typeface and change font stretch.
 */
using System;

namespace Karta.Painting
{
    public interface ITextService : IDisposable
    {
        void SetTypeface(Valtenor.Cartography.PaintStyling style);

        void ChangeFontStretch(float fontStretch);
    }
}
