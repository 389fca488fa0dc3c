/*
 * Two small holders implement IWellKnownData: one keeps an identifier fixed at construction, the
 * other keeps text that may be replaced later.
 */
namespace Valtenor.Geometry.ExternalFormats.WellKnown
{
    public class SimpleWellKnownData : IWellKnownData
    {
        private readonly string id;
        
        public SimpleWellKnownData(string id)
        {
            this.id = id;
        }

        public string Id
        {
            get
            {
                return id;
            }
        }
    }
    public class StringWellKnownData : IWellKnownData
    {
        /// <summary>
        /// Not readonly, because the Text setter overwrites it; null is stored without checks.
        /// </summary>
        private string text;

        public StringWellKnownData(string text)
        {
            this.text = text;
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }
    }
}
