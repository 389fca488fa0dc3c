namespace Karta.MapLabeling.Formatting.LabelFunctions
{
    /// <summary>
    /// The functions label templates can call (as <c>@name(...)</c>), by name.
    /// </summary>
    public interface ILabelFunctionsRegistry
    {
        /// <summary>
        /// Tells whether a function with the name (without the '@', case ignored) is registered.
        /// </summary>
        bool HasFunction(string functionName);

        /// <summary>
        /// Gets the function with the name; throws <see cref="LabelDefinitionProcessingException"/>
        /// when there is none.
        /// </summary>
        ILabelFunction GetFunction(string functionName);
    }
}
