/*
 * Reports an exception through a single ReportError call.
 */
using System;

namespace Karta.Infrastructure
{
    public interface IErrorReporter
    {
        #region Functions
        
        void ReportError(Exception ex);
        
        #endregion
    }
}
