using System;
using System.Windows.Forms;
using Valtenor.Common.Events;
using Valtenor.Common.FileSystem;
using Deska.Mvp;
using Deska.Scripting;
using Deska.Texo.WinForms;
using Karta.Infrastructure;
using Karta.MapControlling;

namespace Karta.Host
{
    /// <summary>
    /// Presenter of the main window: builds the desktop into the window, shows the map display
    /// in the "Main" panel and, once the window is shown, runs the startup script if one was
    /// given.
    /// </summary>
    public class MainPresenter : MainAppPresenterBase<IMainAppView>
    {
        private readonly IScriptExecutor scriptExecutor;
        private readonly IFileSystem fileSystem;
        private readonly IErrorReporter errorReporter;

        public MainPresenter(IMainAppView view, IEventAggregator eventAggregator, IDesktop desktop, ITabbedViewsManager viewsManager,
            IScriptExecutor scriptExecutor, IFileSystem fileSystem, IErrorReporter errorReporter)
            : base(view, eventAggregator)
        {
            this.scriptExecutor = scriptExecutor;
            this.fileSystem = fileSystem;
            this.errorReporter = errorReporter;

            var form = (Form)view;
            desktop.SetMainForm(new WinFormsForm(form));
            desktop.BuildDesktop();
            desktop.PerformLayout();
            form.FormClosing += (sender, e) => desktop.RememberLayout();

            viewsManager.ShowView<MapDisplayController>();
        }

        /// <summary>
        /// A script file to run once the window is shown, or null.
        /// </summary>
        public string StartupScriptFile { get; set; }

        protected override void OnShown(object sender, EventArgs e)
        {
            base.OnShown(sender, e);
            if (StartupScriptFile != null)
            {
                try
                {
                    scriptExecutor.ExecuteScript(new FileScript(StartupScriptFile, fileSystem));
                }
                catch (Exception ex)
                {
                    // The window stays up; the failing line is in the log.
                    errorReporter.ReportError(ex);
                }
            }
        }
    }
}
