namespace Valtenor.Common.Web
{
    using System;
    using Valtenor.Common.Props;

    /// <summary>
    /// <see cref="IWebConfiguration"/> with a fixed user agent and the read timeout taken from the user
    /// settings ("webmap.download-timeout", in seconds) each time it is asked for.
    /// </summary>
    public class WebConfigurationViaUserSettings : IWebConfiguration
    {
        /// <summary>
        /// The user setting holding the download timeout in seconds.
        /// </summary>
        public const string SettingDownloadTimeout = "webmap.download-timeout";

        /// <summary>
        /// The timeout (seconds) used when the setting is not declared.
        /// </summary>
        public const int DefaultDownloadTimeoutSeconds = 60;

        private readonly IUserSettings userSettings;
        private readonly string userAgent;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebConfigurationViaUserSettings"/> class.
        /// </summary>
        /// <param name="userSettings">The user settings.</param>
        /// <param name="userAgent">The User-Agent header value.</param>
        public WebConfigurationViaUserSettings(IUserSettings userSettings, string userAgent)
        {
            this.userSettings = userSettings;
            this.userAgent = userAgent;
        }

        /// <inheritdoc/>
        public string UserAgent
        {
            get { return this.userAgent; }
        }

        /// <inheritdoc/>
        public TimeSpan ReadWriteTimeout
        {
            get
            {
                // Reading an undeclared setting throws, so the default covers hosts that do not declare it;
                // a declared setting gives its value or its declared default.
                int? seconds = this.userSettings.HasProperty(SettingDownloadTimeout)
                    ? this.userSettings.Get2<int>(SettingDownloadTimeout)
                    : null;
                return TimeSpan.FromSeconds(seconds ?? DefaultDownloadTimeoutSeconds);
            }
        }
    }
}
