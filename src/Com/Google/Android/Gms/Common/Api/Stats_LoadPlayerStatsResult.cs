using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;
using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.OurUtils;
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
	// Android's Result. Provider of the getStatus method.
	public interface Result
	{
		/// <summary>
		/// Status of the finished call. Check it before reading any data.
		/// </summary>
		Status getStatus();
	}
	// Generic for type of result.
	public interface ResultCallback<R> where R : Result
	{
		/// <summary>
		/// Receives the finished result of an asynchronous call.
		/// </summary>
		void onResult(R result);
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	// Result of (async) loadPlayerStats call
	public interface Stats_LoadPlayerStatsResult : Result
	{
		/// <summary>
		/// Stats of the local player carried by a loaded result.
		/// </summary>
		PlayerStats getPlayerStats();
	}
}
