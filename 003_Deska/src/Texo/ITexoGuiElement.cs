namespace Deska.Texo
{
    using System;

    /// <summary>
    /// Base contract for every toolkit-neutral GUI element.
    /// </summary>
    public interface ITexoGuiElement
    {
        /// <summary>
        /// Underlying toolkit control, for code that needs direct toolkit access.
        /// </summary>
        object NativeControl { get; }

        /// <summary>
        /// Color packed into an Int32, as are the other color values in these contracts.
        /// </summary>
        Int32 BackgroundColor { get; set; }

        /// <summary>
        /// Is the element sized so that it fills the available space?
        /// </summary>
        Boolean IsFluid { get; set; }

        Boolean IsVisible { get; set; }

        Padding ElementMargin { get; set; }

        Padding ElementPadding { get; set; }

        void SetFont(string fontFamilyName, Single fontSize, Boolean bold);
    }
}
