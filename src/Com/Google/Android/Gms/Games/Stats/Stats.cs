using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using GooglePlayGames.Native.PInvoke;
using Google.Developers;
using Com.Google.Android.Gms.Games;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
    /**
     * Provides methods to retrieve data about the local player's stats.
     */
    public interface Stats
    {
        /// <summary>
        /// Returns a pending result. The player stats arrive through it once loaded.
        /// </summary>
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient googleApiClient, bool forceReload);
    }
}
