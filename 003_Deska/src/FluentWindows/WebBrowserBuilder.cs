/*
 * Wraps a WebBrowser docked to fill its parent. After OnLinkClicked is set, every navigation goes
 * through the handler, and a false result cancels it.
 */
using System;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class WebBrowserBuilder : ControlBuilder<WebBrowserBuilder>
    {
        private Func<Uri, bool> linkClickedHandler;
        private readonly WebBrowser webBrowser;

        public WebBrowserBuilder(WebBrowser webBrowser) : base(webBrowser)
        {
            this.webBrowser = webBrowser;
            Dock(DockStyle.Fill);
        }

        public void Navigate(Uri url)
        {
            webBrowser.Navigate(url);
        }

        /// <summary>
        /// The field is replaced, but the event gains another subscription on each call, so the
        /// latest handler runs once per call made.
        /// </summary>
        public void OnLinkClicked(Func<Uri, bool> linkClickedHandler)
        {
            this.linkClickedHandler = linkClickedHandler;
            webBrowser.Navigating += WebBrowserNavigating;
        }

        private void WebBrowserNavigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Navigating also fires for navigations started from code, including Navigate above,
            // so those are filtered by the same handler.
            e.Cancel = !linkClickedHandler(e.Url);
        }
    }
}
