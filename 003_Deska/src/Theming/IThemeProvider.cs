/*
 * Supplies the current Theme through a read-only property.
 */
namespace Deska.Theming
{
    public interface IThemeProvider
    {
        Theme Theme { get; }
    }
}
