/*
 * Talks to an SRTM version 2.1 HTTP file server. It lists the .hgt.zip files in a directory by
 * scanning the directory's HTML index page, and it downloads single files as bytes. Each request
 * leases a new web client from the factory for that call only and waits at most 20 seconds. Both
 * calls build the address by plain string concatenation onto SrtmServerUrl, so the base address
 * must end with a slash.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Valtenor.Common.Misc;
using Valtenor.Common.Web;

namespace Valtenor.DemLibrary.Srtm
{
    public class NasaSrtmV2ServerClient : INasaSrtmV2ServerClient
    {
        private readonly IWebClientFactory webClientFactory;
        private string srtmServerUrl = "http://dds.cr.usgs.gov/srtm/version2_1/";

        public NasaSrtmV2ServerClient(IWebClientFactory webClientFactory)
        {
            this.webClientFactory = webClientFactory;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings")]
        public string SrtmServerUrl
        {
            get
            {
                return srtmServerUrl;
            }

            set
            {
                srtmServerUrl = value;
            }
        }

        public byte[] DownloadFile(string directory, string fileName)
        {
            using(var webClient = new FactoryLease<IWebClient>( webClientFactory.CreateWebClient(), webClientFactory ))
            {
                var url = new System.Text.StringBuilder();
                url.Append(srtmServerUrl);
                url.Append(directory);
                url.Append('/');
                url.Append(fileName);

                // For directory "Eurasia" and file "N45E013.hgt.zip", the address is the base
                // address followed by Eurasia/N45E013.hgt.zip.
                return webClient.Obj.DownloadData(new Uri(url.ToString()), TimeSpan.FromSeconds(20));
            }
        }

        public IList<string> ListFiles(string directory)
        {
            using(var webClient = new FactoryLease<IWebClient>( webClientFactory.CreateWebClient(), webClientFactory ) )
            {
                // Unlike DownloadFile, this adds no '/', so the listing is requested at the base
                // address plus the bare directory name.
                return ExtractFilesFromHtmlCode( webClient.Obj.DownloadString( new Uri(srtmServerUrl + directory), TimeSpan.FromSeconds(20) ) );
            }
        }

        private static IList<string> ExtractFilesFromHtmlCode(string htmlCode)
        {
            List<string> result = new List<string>();
            // Walks the matches in page order. Duplicates are kept, and a page with no matching
            // links gives an empty list.
            for(Match match = fileRegex.Match(htmlCode);match.Success;match = match.NextMatch())
            {
                foreach(Capture capture in match.Groups["fileName"].Captures)
                {
                    result.Add(capture.Value);
                }
            }
            return result;
        }

        #region Privates 
        /// <summary>
        /// Matches only &lt;a href="NAME.hgt.zip" where NAME is made of word characters.
        /// ExplicitCapture keeps only the named group, so each match yields one file name.
        /// </summary>
        private static Regex fileRegex = new Regex("\\<a href=\"(?<fileName>[\\w]+\\.hgt\\.zip)\"", RegexOptions.ExplicitCapture | RegexOptions.Compiled );
        #endregion Privates
    }
}
