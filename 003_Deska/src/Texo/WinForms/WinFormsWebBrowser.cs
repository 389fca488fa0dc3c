/*
 * Wraps a WinForms WebBrowser that is created only when the constructing thread is a
 * single-threaded apartment. On any other thread an empty panel is shown instead, and NavigateTo
 * does nothing. Navigation can be vetoed through the function given to OnNavigatingDo, and each
 * completed navigation raises the Navigated event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
#pragma warning disable 612
	public class WinFormsWebBrowser : WinFormsTexoGuiElementBase, IWebBrowser
		#pragma warning restore 612
	{
		private bool disposed;
		private WebBrowser webBrowser;
		private Panel webBrowserPlaceholder;
		private Func<Uri, bool> navigatingFunc;

		public WinFormsWebBrowser()
		{
			// WebBrowser hosts an ActiveX control, which requires an STA thread.
			if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
			{
				webBrowser = new WebBrowser();
				webBrowser.Navigated += OnNavigated;
			}
			else
			{
				webBrowserPlaceholder = new Panel();
			}
		}

		public event EventHandler Navigated;

		public bool CanGoBack
		{
			get { return webBrowser.CanGoBack; }
		}

		public bool CanGoForward
		{
			get { return webBrowser.CanGoForward; }
		}

		public string Html
		{
			get { return webBrowser.DocumentText; }
			set { webBrowser.DocumentText = value; }
		}

		public void MoveBack()
		{
			webBrowser.GoBack();
		}

		public void MoveForward()
		{
			webBrowser.GoForward();
		}

		public void NavigateTo(Uri location)
		{
			if (webBrowser != null)
			{
				webBrowser.Navigate(location);
				// Removing the handler before adding it keeps OnNavigating attached once, however
				// many times NavigateTo is called.
				webBrowser.Navigating -= OnNavigating;
				webBrowser.Navigating += OnNavigating;
			}
		}

		public void OnNavigatingDo(Func<Uri, bool> navigatingFunc)
		{
			this.navigatingFunc = navigatingFunc;
		}

		public override bool IsFluid
		{
			get { return true; }
			set {}
		}

		public override Control Control
		{
			// Returns the browser when it exists, otherwise the placeholder panel.
			get { return (Control)webBrowser ?? webBrowserPlaceholder; }
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "webBrowserPlaceholder")]
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (webBrowser != null)
					{
						webBrowser.Dispose();
					}
				}
			}
			disposed = true;
		}

		private void OnNavigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			if (navigatingFunc != null)
			{
				// A true result from the function cancels the navigation.
				e.Cancel = navigatingFunc(e.Url);
			}
		}

		private void OnNavigated(object sender, WebBrowserNavigatedEventArgs e)
		{
			if (Navigated != null)
			{
				Navigated(this, EventArgs.Empty);
			}
		}
	}
}
