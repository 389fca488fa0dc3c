namespace Valtenor.DemLibrary.CgiarCsi
{
    public partial class DefaultCgiarCsiTilesIndexFetcher
    {
        /// <summary>
        /// Fetches the index from the CGIAR-CSI FTP server at its default address.
        /// </summary>
        public ICgiarCsiTilesIndex FetchIndex()
        {
            return new FtpCgiarCsiTilesIndexFetcher().FetchIndex();
        }
    }
}
