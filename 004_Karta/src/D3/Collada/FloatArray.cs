/*
 * Fixed-size float buffer with an Id that also creates its own Accessor through a factory.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3.Collada
{
    public class FloatArray : ColladaObject, IDataSourceArray
    {
        private float[] data;
        private Accessor accessor;

        /// <summary>
        /// Data is allocated before the factory call, so the factory already sees a valid Count. A
        /// negative count makes the allocation throw OverflowException.
        /// </summary>
        public FloatArray(string id, int count, IAccessorFactory accessorFactory)
        {
            this.Id = id;
            data = new float[count];
            accessor = accessorFactory.CreateAccessor(this);
        }

        public Accessor Accessor
        {
            get { return accessor; }
        }

        public int Count
        {
            get { return data.Length; }
        }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public float[] Data
        {
            get { return data; }
        }
    }
}
