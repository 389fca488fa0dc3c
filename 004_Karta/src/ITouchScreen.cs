/*
 * Declares the input surface of a map view: the current mouse position plus key and mouse events,
 * each carrying TouchScreenEventArgs.
 */
using System;
using Karta.MapControlling;

namespace Karta
{
    public interface ITouchScreen
    {
        #region Properties

        MousePosition CurrentMousePosition { get; }

        #endregion

        #region Events

        /// <summary>
        /// Key events come as down, press and up; mouse events cover click, double click, down,
        /// move, up and wheel.
        /// </summary>
        event EventHandler<TouchScreenEventArgs> TouchScreenKeyDown;

        event EventHandler<TouchScreenEventArgs> TouchScreenKeyPress;

        event EventHandler<TouchScreenEventArgs> TouchScreenKeyUp;

        event EventHandler<TouchScreenEventArgs> TouchScreenMouseClick;

        event EventHandler<TouchScreenEventArgs> TouchScreenMouseDoubleClick;

        event EventHandler<TouchScreenEventArgs> TouchScreenMouseDown;

        event EventHandler<TouchScreenEventArgs> TouchScreenMouseMove;

        event EventHandler<TouchScreenEventArgs> TouchScreenMouseUp;

        event EventHandler<TouchScreenEventArgs> TouchScreenMouseWheel;

        #endregion
    }
}
