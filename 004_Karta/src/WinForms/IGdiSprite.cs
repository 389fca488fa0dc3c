/*
 * A disposable sprite that is placed and cleared through a given Graphics, while Invalidate takes
 * no Graphics at all.
 */
using System;
using System.Drawing;

namespace Karta.WinForms {
    public interface IGdiSprite: IDisposable {
        bool IsPlaced { get; }

        void Place(Graphics graphics);

        void Clear(Graphics graphics);

        void Invalidate();
    }
}
