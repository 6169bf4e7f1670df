// Stand-in for the Google Play Games plug-in and its Android bindings: only the type names that src/GooglePlayGames and src/Com declare against; nothing calls them.
using Google.Developers;

namespace GooglePlayGames
{
    public interface TokenClient { }
}

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { }
    public class PlayerStats { }
    public struct PlayGamesClientConfiguration { }
}

namespace GooglePlayGames.OurUtils
{
    // src imports this namespace and uses nothing from it.
    internal static class OurUtilsPlaceholder { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class BaseReferenceHolder { }
    public abstract class PlatformConfiguration : BaseReferenceHolder { }
}

namespace Google.Developers
{
    public class JavaObjWrapper { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient : JavaObjWrapper { }
    public class PendingResult<R> : JavaObjWrapper { }
    public class Status : JavaObjWrapper { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats { }
    public class Stats_LoadPlayerStatsResultObject : JavaObjWrapper { }
}
