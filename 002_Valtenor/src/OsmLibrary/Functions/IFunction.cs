namespace Valtenor.OsmLibrary.Functions
{
    /// <summary>
    /// A named function callable from rule texts (conditions, label templates) as @name(...).
    /// </summary>
    public interface IFunction
    {
        /// <summary>
        /// Gets the name of the function (without the '@').
        /// </summary>
        string FunctionName { get; }
    }
}
