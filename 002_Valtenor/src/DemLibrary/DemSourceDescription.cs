/*
 * Holds the settings read from a custom DEM source description file; Srid starts at 4326 and
 * DemSourcesRegistry changes it only when the file has an SRID element.
 */
namespace Valtenor.DemLibrary
{
    public class DemSourceDescription
    {
        public string SourceType { get; set; }
        public string CopyrightDetails { get; set; }
        public string AttributionText { get; set; }
        public string SourceDescription { get; set; }

        private int srid = 4326;
        public int Srid {
            get
            {
                return srid;
            }
            set
            {
                srid = value;
            }
        }
    }
}
