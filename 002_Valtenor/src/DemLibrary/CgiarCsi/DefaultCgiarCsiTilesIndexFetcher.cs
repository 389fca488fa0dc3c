using System.Diagnostics.CodeAnalysis;

namespace Valtenor.DemLibrary.CgiarCsi
{
    public partial class DefaultCgiarCsiTilesIndexFetcher : ICgiarCsiTilesIndexFetcher
    {
    }
}
