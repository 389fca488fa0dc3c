/*
 * Holds the FTP server address and FTP client that the fetcher works with. Both start with
 * defaults and can be replaced through the settable properties, for example to substitute a
 * different IFtpClient implementation.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.DemLibrary.CgiarCsi
{
    public partial class FtpCgiarCsiTilesIndexFetcher : ICgiarCsiTilesIndexFetcher
    {
        #region Variables

        private string ftpServerUrl = "ftp://srtm.csi.cgiar.org/";
        private IFtpClient ftpClient = new RundownOldFtpClient();

        #endregion

        #region Properties

        public IFtpClient FtpClient
        {
            get { return ftpClient; }
            set { ftpClient = value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings")]
        public string FtpServerUrl
        {
            get { return ftpServerUrl; }
            set { ftpServerUrl = value; }
        }

        #endregion
    }
}
