using System;

namespace Karta.MapControlling
{
    /// <summary>
    /// Timer used by IMapDisplayController. Made into an interface for testing purposes (timeouts can be simulated or timers can be fired with no delay at all).
    /// </summary>
    public interface IMapDisplayControllerTimer : IDisposable
    {
        #region Events

        /// <summary>
        /// Fires when the wait-for-pan delay runs out.
        /// </summary>
        event EventHandler WaitForPanElapsed;
        
        #endregion

        #region Functions

        /// <summary>
        /// Start and Stop are a pair around one wait.
        /// </summary>
        void StartWaitForPanTimer();

        void StopWaitForPanTimer();

        #endregion
    }
}
