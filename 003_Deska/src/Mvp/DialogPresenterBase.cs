/*
 * Base for presenters of dialog views. Subclasses supply a DialogId. Run logs that id at debug
 * level, then hands control to the view's own Run and returns whatever string the view yields.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using log4net;

namespace Deska.Mvp
{
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
	public abstract class DialogPresenterBase<TView> : ScreenPresenterBase<TView>, IDialogPresenter
		where TView : IDialogView
	{
		#region Constants & Fields
		#pragma warning disable 169
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		#pragma warning restore 169
		#endregion

		protected DialogPresenterBase(TView view)
			: base(view)
		{
		}

		#region Methods To Be Implemented By Inheritors
		protected abstract string DialogId { get; }
		#endregion

		#region IDialogPresenter Members
		/// <summary>
		/// Virtual so subclasses can wrap the view call; the string returned here comes unchanged
		/// from IDialogView.Run.
		/// </summary>
		public virtual string Run()
		{
			if (log.IsDebugEnabled)
			{
				log.DebugFormat("Open {0}", DialogId);
			}

			return View.Run();
		}
		#endregion
	}
}
