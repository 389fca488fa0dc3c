using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using log4net;

namespace Valtenor.DemLibrary.CgiarCsi
{
    public partial class FtpCgiarCsiTilesIndexFetcher
    {
        /// <summary>
        /// The server folder holding the zipped 5x5 degree GeoTIFF tiles.
        /// </summary>
        private const string TilesDirectory = "SRTM_V41/SRTM_Data_GeoTiff";

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Tile files are named srtm_XX_YY.zip, XX being the column (1-72) and YY the row (1-24).
        /// </summary>
        private static readonly Regex tileFileRegex = new Regex(@"^srtm_(?<x>\d{2})_(?<y>\d{2})\.zip$", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);

        /// <summary>
        /// Builds the index from the server's listing of the tiles folder: each listed tile file
        /// marks its tile as existing.
        /// </summary>
        public ICgiarCsiTilesIndex FetchIndex()
        {
            var index = new CgiarCsiTilesIndex();

            log.InfoFormat(CultureInfo.InvariantCulture, "Fetching the CGIAR-CSI tiles index from '{0}'", ftpServerUrl);

            using (IFtpClientSession session = ftpClient.LogOn(ftpServerUrl, TilesDirectory))
            {
                foreach (string fileName in session.GetFileList("srtm_*.zip"))
                {
                    Match match = tileFileRegex.Match(fileName);
                    if (!match.Success)
                    {
                        continue;
                    }

                    int x = int.Parse(match.Groups["x"].Value, CultureInfo.InvariantCulture);
                    int y = int.Parse(match.Groups["y"].Value, CultureInfo.InvariantCulture);
                    if (x >= 1 && x <= CgiarCsiTilesIndex.MaxX && y >= 1 && y <= CgiarCsiTilesIndex.MaxY)
                    {
                        index.MarkTileAsExists(x, y);
                    }
                }

                session.Close();
            }

            return index;
        }
    }
}
