using System;
using System.Reflection;
using Karta.Infrastructure;
using log4net;

namespace Karta.Host
{
    /// <summary>
    /// Reports errors to the log, with their stack traces.
    /// </summary>
    public class ErrorReporter : IErrorReporter
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void ReportError(Exception ex)
        {
            log.Error(ex.Message, ex);
        }
    }
}
