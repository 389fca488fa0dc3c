namespace Valtenor.Common.Misc
{
    using System;

    /// <summary>
    /// Holds an object made by a factory for the span of a <c>using</c> block and hands it back to the
    /// factory (or to a release action) when disposed.
    /// </summary>
    /// <typeparam name="T">The type of the object.</typeparam>
    public sealed class FactoryLease<T> : IDisposable
    {
        private readonly T obj;
        private readonly Action<T> release;
        private bool released;

        /// <summary>
        /// Initializes a new instance of the <see cref="FactoryLease{T}"/> class that hands the object back to
        /// the factory's <see cref="IFactory.Destroy"/>.
        /// </summary>
        /// <param name="obj">The object made by the factory.</param>
        /// <param name="factory">The factory.</param>
        public FactoryLease(T obj, IFactory factory)
            : this(obj, o => factory.Destroy(o))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FactoryLease{T}"/> class that passes the object to the
        /// release action.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="release">Called with the object on dispose.</param>
        public FactoryLease(T obj, Action<T> release)
        {
            this.obj = obj;
            this.release = release;
        }

        /// <summary>
        /// Gets the leased object.
        /// </summary>
        public T Obj
        {
            get { return this.obj; }
        }

        /// <summary>
        /// Releases the object; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.released)
            {
                return;
            }

            this.released = true;
            this.release(this.obj);
        }
    }
}
