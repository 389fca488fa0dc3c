namespace Karta.Painting.Svg
{
    /// <summary>
    /// SVG converter whose output works around Adobe Illustrator's limits (artboard size, no text
    /// symbols, image clipping).
    /// </summary>
    public interface ISvgConverterForIllustrator : ISvgConverter
    {
    }
}
