/*
 * Disposable browser element with back and forward moves, settable HTML and navigation by URI.
 * OnNavigatingDo registers a function that receives a target URI and returns a bool.
 */
namespace Deska.Texo
{
	using System;

	public interface IWebBrowser : ITexoGuiElement, IDisposable
	{
		bool CanGoBack { get; }

		bool CanGoForward { get; }

		string Html { get; set; }

		event EventHandler Navigated;

		void MoveBack();

		void MoveForward();

		void NavigateTo(Uri location);

	    void OnNavigatingDo(Func<Uri, bool> navigatingFunc);
	}
}
