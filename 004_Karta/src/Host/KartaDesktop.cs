using System.Drawing;
using System.Windows.Forms;
using Valtenor.Common.Props;
using Deska.Infrastructure;
using Deska.Mvp;
using Deska.Texo;
using Deska.Theming;

namespace Karta.Host
{
    /// <summary>
    /// The main window's desktop: a split desktop with a single content panel,
    /// <see cref="TabbedViewsManager.MainPanel"/>, which holds the tabbed views (the map display).
    /// The window size is kept in the user settings.
    /// </summary>
    public class KartaDesktop : TabbedDesktopBase
    {
        public const string SettingWidth = StoreKeyPrefix + "width";
        public const string SettingHeight = StoreKeyPrefix + "height";

        private IUserSettings userSettings;

        public KartaDesktop(ITabbedViewsManager viewsManager, IKeyboardHandler keyboardHandler, ITexoFactoryOfFactories texoFactoryOfFactories, IThemeProvider themeProvider)
            : base(viewsManager, new MenuStrip(), keyboardHandler, texoFactoryOfFactories, themeProvider)
        {
        }

        /// <summary>
        /// Sizes the window as the settings say.
        /// </summary>
        public override void PerformLayout()
        {
            NativeForm.Size = new Size(userSettings.Get2(SettingWidth, 1000), userSettings.Get2(SettingHeight, 700));
        }

        /// <summary>
        /// Stores the window size in the settings.
        /// </summary>
        public override void RememberLayout()
        {
            userSettings.SetValue(SettingWidth, NativeForm.Width);
            userSettings.SetValue(SettingHeight, NativeForm.Height);
        }

        public override void ConsumeSettings(PropertiesSchemaBuilder schemaBuilder, IUserSettings settings)
        {
            userSettings = settings;
            schemaBuilder.Add(SettingWidth, 1000).Hidden
                .Add(SettingHeight, 700).Hidden
                .Finish();
        }

        public override void PersistSettings(IUserSettings settings)
        {
            if (MainForm != null)
            {
                RememberLayout();
            }
        }

        /// <summary>
        /// The "*" definition makes the whole form area the one named content panel.
        /// </summary>
        protected override void BuildSplitDesktop(ITexoLayout layout)
        {
            SplitDesktop = layout.SplitDesktop("*", TabbedViewsManager.MainPanel);
            CreateTabsForSubpanel(TabbedViewsManager.MainPanel, false);
        }

        /// <summary>
        /// The form is the one given through SetMainForm.
        /// </summary>
        protected override Form SetupForm()
        {
            return NativeForm;
        }

        private Form NativeForm
        {
            get { return (Form)MainForm.NativeForm; }
        }
    }
}
