using System;
using System.Windows.Forms;
using Karta.MapControlling;

namespace Karta.Host
{
    /// <summary>
    /// The map display controller's wait-for-pan timer over a WinForms timer, so the elapsed
    /// event comes on the UI thread.
    /// </summary>
    public class MapDisplayControllerTimer : IMapDisplayControllerTimer
    {
        /// <summary>
        /// How long a pressed button waits before the drag turns into panning.
        /// </summary>
        public const int WaitForPanMilliseconds = 200;

        private readonly Timer timer = new Timer();

        public MapDisplayControllerTimer()
        {
            timer.Interval = WaitForPanMilliseconds;
            timer.Tick += OnTick;
        }

        public event EventHandler WaitForPanElapsed;

        public void StartWaitForPanTimer()
        {
            timer.Start();
        }

        public void StopWaitForPanTimer()
        {
            timer.Stop();
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        /// <summary>
        /// Fires once per start: the timer stops before the event is raised.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            timer.Stop();
            if (WaitForPanElapsed != null)
            {
                WaitForPanElapsed(this, EventArgs.Empty);
            }
        }
    }
}
