/*
 * Shows HTML through an assigned IWebBrowser; SetDocument takes a callback that receives a URI and
 * returns a bool.
 */
namespace Deska.Texo
{
    using System;

    public interface IHtmlNoticeboard
    {
        void AssignWebBrowser(IWebBrowser webBrowser);

        void SetDocument(string documentHtml, Func<Uri, bool> onUriAction);
    }
}
