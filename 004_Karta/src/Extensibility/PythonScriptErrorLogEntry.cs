/*
 * Immutable record of one Python script error, holding the given time and its message, both set
 * only through the constructor.
 */
using System;

namespace Karta.Extensibility
{
  public class PythonScriptErrorLogEntry
  {
    private readonly DateTime time;
    private readonly string errorMessage;

    public PythonScriptErrorLogEntry(DateTime time, string errorMessage)
    {
      this.time = time;
      this.errorMessage = errorMessage;
    }

    public DateTime Time
    {
      get { return time; }
    }

    public string ErrorMessage
    {
      get { return errorMessage; }
    }
  }
}
