/*
 * Exposes separate streams for Python standard output and error output.
 */
using System.IO;

namespace Karta.Extensibility
{
    public interface IPythonOutput
    {
        Stream OutputStream { get; }
        Stream ErrorOutputStream { get; }
    }
}
