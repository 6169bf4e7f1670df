/*
 * Declares the platform hooks a Play Games client uses: fetching player stats, placing popups, and
 * building platform configuration and token clients, plus a progress-report callback signature.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);

    internal interface IClientImpl
    {
        void GetPlayerStats(IntPtr apiClientPtr,
            Action<CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats>
            callback);

        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);

        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);
        TokenClient CreateTokenClient(bool reset);
    }
}
