/*
 * Registers the application's core shared services in the chest and ties component lifetimes to
 * the event aggregator. Initialize adds factories, services, transient and pooled components. It
 * then fetches the event aggregator, keeps it in a field and also assigns it to the static
 * EventAggregator. AfterCreated and BeforeDestroyed, the two policy callbacks, use that field, so
 * Initialize must run before any component is created or destroyed, or the field is still null.
 */
using System.Globalization;
using System.Reflection;
using Valtenor.Common.Events;
using Valtenor.Common.Ftp;
using Valtenor.Common.Misc;
using Valtenor.Common.Threading;
using Valtenor.Common.Web;
using Valtenor.Common.FileSystem;
using Valtenor.Misc;
using Deska.Infrastructure;
using log4net;
using TreasureChest;
using TreasureChest.Policies;

namespace Karta.ChestInfrastructure
{
    public class AppCoreExtension : ChestExtensionBase, IAfterComponentCreatedPolicy, IBeforeComponentDestroyedPolicy
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private IEventAggregator eventAggregator;

        public override void Initialize(IChestMaster chest)
        {
            base.Initialize(chest);

            ApplicationInfo appInfo = new ApplicationInfo();
            // The user agent is built once with invariant culture from the application version
            // string. It is passed below as the named constructor argument userAgent of
            // WebConfigurationViaUserSettings.
            string userAgent = string.Format(CultureInfo.InvariantCulture, "Maperitive/{0}", appInfo.AppVersionString);

            chest
                .AddFactory<IFtpChannelFactory>().AddFactory<IFtpSessionFactory>()
                .AddFactory<IWebClientFactory>();

            chest
                .Add<IApplicationInfo, ApplicationInfo>().Add<IEventAggregator, DefaultEventAggregator>()
                .Add<IFileSystem>().Add<IProgramRunner>().Add<ITemporaryFileStorage>()
                .Add<IThreadPool>().Add<ITimeService, RealTimeService>().Add<IWebClient>()
                .AddCustom.Service<IWebConfiguration>().ImplementedBy<WebConfigurationViaUserSettings>().Arg("userAgent", userAgent).Done.Done();

            chest.AddTransient<IFtpChannel>().AddTransient<IFtpCommunicator>().AddTransient<IFtpSession>()
                .AddTransient<IZipper, Zipper>();

            chest.AddPooled<WebClientExtended2>();

            // The fetch comes after every registration above, so the aggregator can be resolved.
            // The lease's Instance is kept for the policy callbacks, and the same instance is
            // handed to the static EventAggregator.
            eventAggregator = chest.Fetch<IEventAggregator>().Instance;
            EventAggregator.AssignEventAggregator(eventAggregator);
        }

        public void AfterCreated(object instance, IRegistrationHandler registrationHandler)
        {
            // Only components implementing IListener are subscribed, each one as it is created.
            // The type name is formatted and logged only when debug logging is on.
            if (instance is IListener) {
                eventAggregator.AddListener(instance);
                if (log.IsDebugEnabled) {
                    log.DebugFormat(CultureInfo.InvariantCulture, "Adding event listener of type '{0}'.", instance.GetType().FullName);
                }
            }
        }

        public void BeforeDestroyed(object instance)
        {
            // Mirrors AfterCreated: an IListener is removed from the aggregator before it is
            // destroyed, so it stops receiving events it can no longer handle.
            if (instance is IListener)
            {
                eventAggregator.RemoveListener(instance);
            }
        }
    }
}
