/*
 * A disposable icon that reports where it is located.
 */
using System;

namespace Karta.Painting
{
    public interface IIcon : IDisposable
    {
        string IconLocation
        {
            get;
        }
    }
}
