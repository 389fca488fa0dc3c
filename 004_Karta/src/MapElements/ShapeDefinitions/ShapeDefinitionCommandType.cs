namespace Karta.MapElements.ShapeDefinitions
{
    /// <summary>
    /// Kinds of steps that build a custom shape outline and set its colors and pen.
    /// </summary>
    public enum ShapeDefinitionCommandType
    {
        /// <summary>
        /// The definition command type.
        /// </summary>
        Arc,

        /// <summary>
        /// Closes the current outline back to its start point.
        /// </summary>
        CloseShape,

        /// <summary>
        /// The definition command type.
        /// </summary>
        FillColor,

        /// <summary>
        /// The definition command type.
        /// </summary>
        LineTo,

        /// <summary>
        /// The definition command type.
        /// </summary>
        MoveTo,

        /// <summary>
        /// The definition command type.
        /// </summary>
        PenColor,

        /// <summary>
        /// Sets the pen dash style.
        /// </summary>
        PenStyle,

        /// <summary>
        /// The definition command type.
        /// </summary>
        PenWidth,
    }
}
