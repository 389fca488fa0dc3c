namespace Valtenor.Common.Misc
{
    /// <summary>
    /// Base of factory interfaces: a component the factory has made is handed back to it for destruction.
    /// </summary>
    public interface IFactory
    {
        /// <summary>
        /// Destroys (releases) a component made by this factory.
        /// </summary>
        /// <param name="component">The component.</param>
        void Destroy(object component);
    }
}
