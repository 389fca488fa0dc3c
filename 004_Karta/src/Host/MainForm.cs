using System.Windows.Forms;
using Deska.Mvp;

namespace Karta.Host
{
    /// <summary>
    /// The main window. The desktop fills it with the menu, the status strip and the "Main"
    /// panel; its Shown event is the one of <see cref="Form"/>.
    /// </summary>
    public class MainForm : Form, IMainAppView
    {
        public MainForm()
        {
            Text = "Karta";
        }

        /// <summary>
        /// Shows the window and runs the message loop until the window is closed.
        /// </summary>
        public void Run()
        {
            Application.Run(this);
        }
    }
}
