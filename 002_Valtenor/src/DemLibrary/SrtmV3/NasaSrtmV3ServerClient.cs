/*
 * Lists and downloads SRTM tile files over HTTP using web clients leased from a factory. Each call
 * builds an address from the configurable base URL plus a directory, uses a leased client for that
 * call only, and hands it back when the using block ends. Downloads require an authentication
 * token from the connection settings, sent as a cookie. Listings fetch the directory's HTML index
 * and scrape links to .hgt.zip files.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Valtenor.Common.Misc;

namespace Valtenor.DemLibrary.SrtmV3
{
    public class NasaSrtmV3ServerClient : INasaSrtmV3ServerClient
    {
        private readonly Common.Web.IWebClientFactory webClientFactory;
        private readonly INasaSrtmV3ConnectionSettings connectionSettings;
        /// <summary>
        /// The directory is appended directly to this value, so the base must end with a slash.
        /// </summary>
        private string srtmServerUrl = @"https://e4ftl01.cr.usgs.gov/MEASURES/";
        public NasaSrtmV3ServerClient(Common.Web.IWebClientFactory webClientFactory,
                                     INasaSrtmV3ConnectionSettings connectionSettings)
        {
            this.webClientFactory = webClientFactory;
            this.connectionSettings = connectionSettings;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings")]
        public string SrtmServerUrl
        {
            get { return srtmServerUrl; }
            set { srtmServerUrl = value; }
        }

        #region ISrtmServerClient Members

        public byte[] DownloadFile(string directory, string fileName)
        {
            using (FactoryLease<Common.Web.IWebClient> webClientLease = new FactoryLease<Common.Web.IWebClient>(webClientFactory.CreateWebClient(), webClientFactory))
            {
                StringBuilder addressBuilder = new StringBuilder();
                addressBuilder.Append(srtmServerUrl);
                addressBuilder.Append(directory);
                addressBuilder.Append('/');
                addressBuilder.Append(fileName);

                // The token is checked before any request is made; without it the download fails
                // with InvalidOperationException.
                if (!connectionSettings.IsAuthenticationTokenSpecified)
                    throw new InvalidOperationException("OAuth 2 authentication token for NASA's server is not provided, unable to access the SRTM data.");

                // The token travels as a cookie named DATA on the download request.
                Cookie authenticationCookie = new Cookie("DATA", connectionSettings.AuthenticationToken);

                // Single-file downloads time out after 20 seconds, while a directory listing is
                // allowed two minutes.
                return webClientLease.Obj.DownloadData(new Uri(addressBuilder.ToString()), TimeSpan.FromSeconds(20), new Cookie[] { authenticationCookie });
            }
        }

        public IList<string> ListFiles(string directory)
        {
            using (FactoryLease<Common.Web.IWebClient> webClientLease = new FactoryLease<Common.Web.IWebClient>(webClientFactory.CreateWebClient(), webClientFactory))
            {
                // Listing sends no authentication cookie, and the directory is joined without a
                // separator.
                string indexFileCode = webClientLease.Obj.DownloadString(new Uri(srtmServerUrl + directory), TimeSpan.FromMinutes(2));

                IList<string> fileList = ExtractFilesFromHtmlCode(indexFileCode);
                return fileList;
            }
        }
        #endregion
        private static IList<string> ExtractFilesFromHtmlCode(string htmlCode)
        {
            List<string> fileList = new List<string>();
            // Each match carries one fileName capture, and NextMatch walks the rest of the page in
            // order.
            Match match = fileRegex.Match(htmlCode);
            while (match.Success)
            {
                foreach (Capture capture in match.Groups["fileName"].Captures)
                {
                    fileList.Add(capture.Value);
                }
                match = match.NextMatch();
            }
            return fileList;
        }
        /// <summary>
        /// Matches a double-quoted href made only of word characters and dots and ending in
        /// .hgt.zip; ExplicitCapture keeps only the named group. Example: a link whose href is
        /// N45E006.SRTMGL1.hgt.zip yields that name, while a name containing a hyphen is not
        /// matched.
        /// </summary>
        private static readonly Regex fileRegex = new Regex("\\<a href=\"(?<fileName>[\\w\\.]+\\.hgt\\.zip)\"", RegexOptions.ExplicitCapture | RegexOptions.Compiled);
    }
}
