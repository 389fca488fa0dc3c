namespace Karta.D3.Collada
{
    /// <summary>
    /// A COLLADA source: an id and the data array that mesh inputs read from.
    /// </summary>
    public class DataSource : ColladaObject
    {
        private IDataSourceArray array;

        public DataSource(string id)
        {
            this.Id = id;
        }

        /// <summary>
        /// Null until set; the XML writer supports only float arrays.
        /// </summary>
        public IDataSourceArray Array
        {
            get { return array; }
            set { array = value; }
        }
    }
}
