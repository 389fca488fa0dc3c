namespace Deska.Theming
{
    /// <summary>
    /// Gives the theme it was created with.
    /// </summary>
    public class ThemeProvider : IThemeProvider
    {
        private readonly Theme theme;

        public ThemeProvider(Theme theme)
        {
            this.theme = theme;
        }

        public Theme Theme
        {
            get { return theme; }
        }
    }
}
