/*
 * Looks up kerning info for a typeface family and font style.
 */
namespace Karta.Painting.Gdi
{
    public interface IKerningDatabase
    {
        ITypefaceKerningInfo GetTypefaceKerningInfo(string typefaceFamily,
            System.Drawing.FontStyle typefaceStyle);
    }
}
