/*
 * A COLLADA instance reference with a scoped id, a name and a target URL held as a string.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3.Collada
{
    public interface IInstance
    {
        #region Properties

        string Sid { get; }

        string Name { get; }

        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings")]
        string Url { get; }

        #endregion
    }
}
