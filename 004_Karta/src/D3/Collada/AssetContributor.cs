/*
 * Plain mutable record of one contributor's details, attached to an Asset through its Contributors
 * list. Every field starts null and accepts any string, including null.
 */
namespace Karta.D3.Collada
{
    public class AssetContributor
    {
        private string author;
        private string authoringTool;
        private string comments;
        private string copyright;
        /// <summary>
        /// Nothing here ties the source-data text to a real path or URI; it is kept exactly as set.
        /// </summary>
        private string sourceData;

        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        public string AuthoringTool
        {
            get { return authoringTool; }
            set { authoringTool = value; }
        }

        public string Comments
        {
            get { return comments; }
            set { comments = value; }
        }

        public string Copyright
        {
            get { return copyright; }
            set { copyright = value; }
        }

        public string SourceData
        {
            get { return sourceData; }
            set { sourceData = value; }
        }
    }
}
