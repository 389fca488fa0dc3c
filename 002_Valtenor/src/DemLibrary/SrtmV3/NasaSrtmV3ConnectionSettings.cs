/*
 * Holds the token for the SRTM v3 server. A null, empty or whitespace-only token counts as not
 * specified.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.DemLibrary.SrtmV3
{
    public class NasaSrtmV3ConnectionSettings : INasaSrtmV3ConnectionSettings
    {
        public bool IsAuthenticationTokenSpecified
        {
            get
            {
                return !string.IsNullOrWhiteSpace(AuthenticationToken);
            }
        }

        public string AuthenticationToken { get; set; }
    }
}
