// Stand-in for Steamworks.NET: there is no Steam client here. SteamAPI.Init always fails (the
// licence is refused), RestartAppIfNecessary asks for a restart through Steam for any real app id
// (not for the invalid id 0), and the stats and overlay calls have no client to reach.
using System;
using System.Text;

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public static readonly AppId_t Invalid = new AppId_t(0);
    }

    public struct UserStatsReceived_t { }

    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    public enum EOverlayToStoreFlag { k_EOverlayToStoreFlag_None, k_EOverlayToStoreFlag_AddToCart, k_EOverlayToStoreFlag_AddToCartAndShow }
    public enum EActivateGameOverlayToWebPageMode { k_EActivateGameOverlayToWebPageMode_Default, k_EActivateGameOverlayToWebPageMode_Modal }

    public static class SteamAPI
    {
        public static bool RestartAppIfNecessary(AppId_t appId) => appId.m_AppId != 0;
        public static bool Init() => false;
        public static void Shutdown() { }
        public static void RunCallbacks() { }
    }

    public static class SteamClient
    {
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t hook) { }
    }

    public static class Packsize { public static bool Test() => true; }
    public static class DllCheck { public static bool Test() => true; }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats() => false;
        public static bool SetAchievement(string name) => false;
        public static bool StoreStats() => false;
    }

    public static class SteamFriends
    {
        public static void ActivateGameOverlayToWebPage(string url, EActivateGameOverlayToWebPageMode mode = default) { }
        public static void ActivateGameOverlayToStore(AppId_t appId, EOverlayToStoreFlag flag) { }
    }

    public class Callback<T>
    {
        public delegate void DispatchDelegate(T param);
        readonly DispatchDelegate handler;
        Callback(DispatchDelegate handler) { this.handler = handler; }
        public static Callback<T> Create(DispatchDelegate func) => new Callback<T>(func);
    }
}
