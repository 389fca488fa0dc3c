namespace Karta.Painting.Svg
{
    /// <summary>
    /// SVG converter whose output is tuned for Inkscape (layers as groups, templates as symbols).
    /// </summary>
    public interface ISvgConverterForInkscape : ISvgConverter
    {
    }
}
