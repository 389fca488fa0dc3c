namespace Valtenor.Common
{
    /// <summary>
    /// An object that can make a deep copy of itself.
    /// </summary>
    public interface IDeepCloneable
    {
        /// <summary>
        /// Creates a deep copy.
        /// </summary>
        /// <returns>The copy.</returns>
        object CloneDeep();
    }
}
