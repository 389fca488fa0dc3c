/*
 * Records an exception through a single Log call.
 */
using System;

namespace Karta.Infrastructure
{
    public interface IPythonErrorLog
    {
        #region Functions

        void Log(Exception exception);

        #endregion
    }
}
