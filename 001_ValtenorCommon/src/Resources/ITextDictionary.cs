namespace Valtenor.Common.Resources
{
    /// <summary>
    /// Gives the user-visible text for a text id (for localization).
    /// </summary>
    public interface ITextDictionary
    {
        /// <summary>
        /// Gets the text for the id.
        /// </summary>
        /// <param name="textId">The text id.</param>
        /// <returns>The text.</returns>
        string GetText(string textId);
    }
}
