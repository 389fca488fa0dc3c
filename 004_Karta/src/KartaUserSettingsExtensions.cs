using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Props;

namespace Karta
{
/// <summary>
/// Collection of extension methods for user settings used inside Karta.
/// </summary>
public static class KartaUserSettingsExtensions
 {
[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
public static float MaxZoom( this IUserSettings userSettings )
 {
// The default of 19 is used when the setting is absent, and it is also the fallback that Get2 is
// given.
int defaultValue = 19;

// Checks for the key first so that a missing setting returns the default without calling Get2.
if ( !userSettings.HasProperty( "map.max-zoom" ) )
return defaultValue;

return userSettings.Get2( "map.max-zoom", (float) defaultValue );
}
}

}
