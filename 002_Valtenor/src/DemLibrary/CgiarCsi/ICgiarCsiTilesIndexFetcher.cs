/*
 * Contract that fetches a tiles index, which can then be asked whether tiles exist.
 */
namespace Valtenor.DemLibrary.CgiarCsi
{
	public interface ICgiarCsiTilesIndexFetcher
	{
		ICgiarCsiTilesIndex FetchIndex();
	}
}
