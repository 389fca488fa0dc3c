/*
 * Supplies SRTM V3 connection settings by reading the EarthData token from user settings on each
 * access.
 */
namespace Karta.Infrastructure
{
	using System;
	using Valtenor.Common.Props;
	using Valtenor.DemLibrary.SrtmV3;

	public class NasaSrtmV3ConnectionSettingsFromUserSettings : INasaSrtmV3ConnectionSettings
	{
		private readonly IUserSettings userSettings;

		public NasaSrtmV3ConnectionSettingsFromUserSettings(IUserSettings userSettings)
		{
			this.userSettings = userSettings;
		}

		/// <summary>
		/// A null, empty or whitespace-only token counts as not specified.
		/// </summary>
		public bool IsAuthenticationTokenSpecified { get { return !String.IsNullOrWhiteSpace(AuthenticationToken); } }

		public string AuthenticationToken
		{
			get { return userSettings.Get<string>(KartaUserSettingsBuilder.SettingNasaEarthDataAuthToken); }
		}
	}
}
