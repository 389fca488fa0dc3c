/*
 * Describes how a data source array is read. The source array, the element count and the stride
 * are fixed at construction, while the Param list stays open for additions through its IList view.
 */
using System.Collections.Generic;

namespace Karta.D3.Collada
{
    public class Accessor
    {
        private int count;
        private readonly IDataSourceArray dataSourceArray;
        private int stride;
        private List<Param> param = new List<Param>();

        /// <summary>
        /// In COLLADA terms, a count of 4 with a stride of 3 covers 12 values of the source array.
        /// </summary>
        public Accessor(IDataSourceArray dataSourceArray, int count, int stride)
        {
            this.dataSourceArray = dataSourceArray;
            this.count = count;
            this.stride = stride;
        }

        public int Count
        {
            get { return count; }
        }

        public int Stride
        {
            get { return stride; }
        }

        public IDataSourceArray DataSourceArray
        {
            get { return dataSourceArray; }
        }

        public IList<Param> Param
        {
            get { return param; }
        }
    }
}
