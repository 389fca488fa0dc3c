/*
 * Runs dialog presenters chosen by type. Each call fetches a lease from the chest container,
 * optionally lets the caller configure the instance, runs it and returns its string result. Both
 * overloads do the whole fetch, run and release inside the one delegate passed to syncContext.Run,
 * and return whatever that call hands back.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Deska.Infrastructure;
using log4net;
using TreasureChest;

namespace Deska.Mvp
{
	public class DialogsRunner : IDialogsRunner
	{
		#region Constants & Fields
		#pragma warning disable 169
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		#pragma warning restore 169
		#endregion

		private readonly IChest chest;

		private readonly ISyncContext syncContext;

		public DialogsRunner(IChest chest, ISyncContext syncContext)
		{
			this.chest = chest;
			this.syncContext = syncContext;
		}

		#region IDialogsRunner Members
		public string Run<TDialog>() where TDialog : IDialogPresenter
		{
			if (log.IsDebugEnabled)
			{
				log.DebugFormat("Preparing to run dialog {0}", typeof(TDialog).Name);
			}

			return syncContext.Run(() =>
				{
					// The using block disposes the lease once the dialog's Run returns or throws,
					// so the instance is held only for this one dialog session.
					using (var dialogLease = chest.Fetch<TDialog>())
					{
						if (log.IsDebugEnabled)
						{
							log.DebugFormat("Dialog {0} instance fetched from the chest", typeof(TDialog).Name);
						}

						TDialog dialog = dialogLease.Instance;
						return dialog.Run();
					}
				});
		}

		public string Run<TDialog>(Action<TDialog> customizeAction) where TDialog : IDialogPresenter
		{
			if (log.IsDebugEnabled)
			{
				log.DebugFormat("Preparing to run dialog {0}", typeof(TDialog).Name);
			}

			return syncContext.Run(() =>
				{
					using (var dialogLease = chest.Fetch<TDialog>())
					{
						if (log.IsDebugEnabled)
						{
							log.DebugFormat("Dialog {0} instance fetched from the chest, preparing to run the customization", typeof(TDialog).Name);
						}

						// Customization runs before Run, so whatever the action sets is in place
						// when the view opens; if it throws, the dialog is not shown and the lease
						// is still disposed.
						customizeAction(dialogLease.Instance);

						if (log.IsDebugEnabled)
						{
							log.DebugFormat("Dialog {0} instance customized", typeof(TDialog).Name);
						}

						TDialog dialog = dialogLease.Instance;
						return dialog.Run();
					}
				});
		}
		#endregion
	}
}
