/*
 * Base for presenters of dockable windows that keep their visibility and position in user settings
 * under a key prefix. ConsumeSettings registers the keys and applies a stored or default layout.
 * HandleEvent shows or hides the window when the visibility setting changes. PersistSettings
 * writes the current bounds back once Build has run, and closing the view raises ViewClosed and
 * stores visible as false. The view-only constructor leaves the prefix null, which turns all of
 * this settings handling off.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Common.Events;
using Valtenor.Common.Props;
using Deska.Texo;

namespace Deska.Mvp
{
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
	public abstract class DockablePresenterBase<TView> :
		ScreenPresenterBase<TView>,
		IDockablePresenter,
		IUserSettingsListener,
		IUserSettingsConsumer
		where TView : IDockableView
	{
		/// <summary>
		/// Set only at the end of Build; PersistSettings checks it so that the bounds of a view
		/// never built are not written.
		/// </summary>
		private bool hasBeenBuilt;
		private readonly string settingsPrefix;
		private readonly string windowName;
		private readonly bool defaultVisibleState;
		/// <summary>
		/// Captured in ConsumeSettings even when the prefix is null; OnViewClosed uses it later to
		/// record that the window was hidden.
		/// </summary>
		private IUserSettings userSettings;

		#region Constructors
		protected DockablePresenterBase(
			TView view,
			string settingsPrefix,
			string windowName,
			bool defaultVisibleState
		)
			: base(view)
		{
			this.settingsPrefix = settingsPrefix;
			this.windowName = windowName;
			this.defaultVisibleState = defaultVisibleState;

			view.ViewClosed += OnViewClosed;
		}

		protected DockablePresenterBase(TView view)
			: base(view)
		{
			view.ViewClosed += OnViewClosed;
		}
		#endregion

		#region Members
		public bool HasBeenBuilt
		{
			get
			{
				return hasBeenBuilt;
			}
		}
		#endregion

		#region Out-Of-The-Box
		public void Activate()
		{
			View.Activate();
		}

		public void Build(IDockablePanel containerPanel)
		{
			View.Build(containerPanel);

			// AfterBuild runs before the flag is set, so if it throws, HasBeenBuilt stays false
			// and bounds are not persisted.
			AfterBuild();

			hasBeenBuilt = true;
		}

		public void Hide()
		{
			View.CloseView();
		}

		public void HandleEvent(PropertiesEventArgs message)
		{
			if (settingsPrefix == null)
			{
				return;
			}

			// Only messages that carry this presenter's visibility key are acted on: true
			// activates the view, false closes it.
			if (message.HasOneOf(SettingVisibility))
			{
				var visible = message.Properties.GetRequired<bool>(SettingVisibility);
				if (visible)
				{
					Activate();
				}
				else
				{
					Hide();
				}
			}
		}
		#endregion

		#region Properties
		protected string SettingVisibility
		{
			get
			{
				// Plain concatenation with no separator. Prefix "output." gives "output.visible",
				// and the layout keys "output.x", "output.y", "output.width" and "output.height"
				// follow the same pattern.
				return settingsPrefix + "visible";
			}
		}
		#endregion

		#region Methods To Be Implemented By Inheritors
		protected virtual void AfterBuild()
		{
		}
		#endregion

		#region Methods Optionally Implemented By Inheritors
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "0#")]
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
		protected virtual void FillDefaultWindowLayout(
			out int? x,
			out int? y,
			out int? width,
			out int? height
		)
		{
			// The default leaves all four null, so with no stored position the view is not moved.
			x = y = width = height = null;
		}
		#endregion

		#region Settings & Event Handlers
		#region IDockableComponent Members
		public virtual void ConsumeSettings(
			PropertiesSchemaBuilder schemaBuilder,
			IUserSettings settings
		)
		{
			userSettings = settings;
			if (settingsPrefix == null)
			{
				return;
			}

			var descriptionText = string.Format(
				CultureInfo.InvariantCulture,
				"Determines whether the {0} window is visible or not.",
				windowName
			);
			schemaBuilder.Add(SettingVisibility, defaultVisibleState)
					.Description(descriptionText)
				.Add<int>(settingsPrefix + "x").Hidden
				.Add<int>(settingsPrefix + "y").Hidden
				.Add<int>(settingsPrefix + "width").Hidden
				.Add<int>(settingsPrefix + "height").Hidden
				.Finish();

			var x = settings.Get2<int>(settingsPrefix + "x");
			var y = settings.Get2<int>(settingsPrefix + "y");
			var width = settings.Get2<int>(settingsPrefix + "width");
			var height = settings.Get2<int>(settingsPrefix + "height");
			// Defaults are consulted only when x is absent. If x is stored but y, width or height
			// is missing, the code neither falls back to the defaults nor moves the view.
			if (x == null)
			{
				FillDefaultWindowLayout(out x, out y, out width, out height);
			}

			if (x.HasValue && y.HasValue && width.HasValue && height.HasValue)
			{
				View.MoveView(x.Value, y.Value, width.Value, height.Value);
			}
		}

		public virtual void PersistSettings(IUserSettings settings)
		{
			if (settingsPrefix == null || !hasBeenBuilt)
			{
				return;
			}

			settings.SetValue(settingsPrefix + "x", View.ViewX);
			settings.SetValue(settingsPrefix + "y", View.ViewY);
			settings.SetValue(settingsPrefix + "width", View.ViewWidth);
			settings.SetValue(settingsPrefix + "height", View.ViewHeight);
		}
		#endregion
		#endregion

		#region Event Handlers
		public event GenericEventHandler<IDockablePresenter> ViewClosed;

		private void OnViewClosed(
			object sender,
			EventArgs e
		)
		{
			// Copying the delegate first keeps the null check and the invocation on the same
			// subscriber list.
			var viewClosed = ViewClosed;
			if (viewClosed != null)
			{
				viewClosed(
					this,
					new EventArgs<IDockablePresenter>(this)
				);
			}
			// Written after the listeners run, so the stored visibility matches the closed view.
			if (userSettings != null && settingsPrefix != null)
			{
				userSettings.SetValue(SettingVisibility, false);
			}
		}
		#endregion
	}
}
