using System;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using log4net.Config;
using TreasureChest;

namespace Karta.Host
{
    /// <summary>
    /// The program's start.
    /// </summary>
    public static class Program
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Opens the main window with the map display. The optional argument names a script
        /// file, run line by line once the window is shown.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            log.Info("Starting");

            using (Chest chest = KartaStart.CreateChest())
            {
                KartaStart.CreateMainMap(chest);
                MainPresenter presenter = chest.Fetch<MainPresenter>().Instance;
                if (args.Length > 0)
                {
                    presenter.StartupScriptFile = args[0];
                }
                presenter.Run();
            }
        }
    }
}
