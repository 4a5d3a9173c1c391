/*
 * Keeps one persistent Steam API session and records achievements. Awake destroys duplicates,
 * keeps the object across scenes and initialises the API once per run; OnDestroy shuts it down.
 * Update requests the user's stats once, then stores pending changes and pumps Steam callbacks
 * every frame. SetAchievement only works after the stats-received callback has arrived through
 * that pump.
 */
using UnityEngine;
using System;
using System.Text;
using TMPro;
using Steamworks;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour {
	protected static SteamManager s_instance;
	protected static bool s_EverInitialized;
	
	protected bool m_bInitialized = false;
	/// <summary>
	/// False when no instance exists or when API initialisation failed.
	/// </summary>
	public static bool Initialized => s_instance?.m_bInitialized ?? false;
	protected static void SteamAPIDebugTextHook(int nSeverity, System.Text.StringBuilder pchDebugText) {
		Debug.LogWarning(pchDebugText);
	}

	/// <summary>
	/// Returns false and changes nothing until OnUserStatsReceived has run; otherwise it sets the
	/// achievement and flags a store for the next Update.
	/// </summary>
	public bool SetAchievement(string achName)
	{
		if (!_userStatsCallbackReceived)
		{
			Debug.LogError($"{nameof(SteamManager)}::{nameof(SetAchievement)} - SetAchievement called, but _userStatsCallbackReceived callback was not received."); 
			return false;
		}
		
		bool result = SteamUserStats.SetAchievement(achName);
		
		_needStoreStats = true;

		return result;
	}

	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	
	private bool _userStatsCallbackReceived = false;
	private bool _userStatsRequested = false;
	/// <summary>
	/// Set by SetAchievement and cleared by Update after StoreStats.
	/// </summary>
	private bool _needStoreStats = false;

	private static AppId_t _SteamAppId = new AppId_t(0u);
	
	protected SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

	// singleton pattern
	public static SteamManager Instance => s_instance;

	/// <summary>
	/// The duplicate check runs before the twice-initialised check, so a second copy is destroyed
	/// without throwing.
	/// </summary>
	protected virtual void Awake() {
		if (s_instance != null) {
			// A second copy, such as one in a reloaded scene, removes itself and leaves the first
			// instance in charge.
			Destroy(gameObject);
			return;
		}
		s_instance = this;

		if (s_EverInitialized) {
			// This is almost always an error.
			// The most common case of this happening is when SteamManager gets destroyed,
			// because DontDestroyOnLoad() was never called.
			throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
		}

		DontDestroyOnLoad(gameObject);

		if (!Packsize.Test()) {
			Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
		}

		if (!DllCheck.Test()) {
			Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
		}

		try {
			// If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
			// Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of
			// DRM.

			// Once you get a Steam AppID assigned by Valve, you need to replace AppId_t.Invalid with it and
			// remove steam_appid.txt from the game depot. eg: "(AppId_t)480" or "new AppId_t(480)".
			// See the Valve documentation for more information: https://partner.steamgames.com/doc/api/steam_api#SteamAPI_RestartAppIfNecessary
			if (SteamAPI.RestartAppIfNecessary(_SteamAppId)) {
				Application.Quit();
				return;
			}
		}
		catch (System.DllNotFoundException e) { // We catch this exception here, as it will be the first occurrence of it.
			Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

			Application.Quit();
			return;
		}

		// Initializes the Steamworks API.
		// If this returns false then this indicates one of the following conditions:
		// [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
		// [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
		// [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
		// [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
		// [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
		// Valve's documentation for this is located here:
		// https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
		m_bInitialized = SteamAPI.Init();
		if (!m_bInitialized) {
			Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);
			return;
		}
		// Set only after a successful Init; it is the flag the twice-in-one-session check above
		// tests.
		s_EverInitialized = true;
	}

	// This should only ever get called on first load and after an Assembly reload, You should never Disable the Steamworks Manager yourself.
	protected virtual void OnEnable() {
		if (s_instance == null) {
			s_instance = this;
		}

		// Without a working API there is nothing to hook, so the warning hook stays unset.
		if (!m_bInitialized) {
			return;
		}

		if (m_SteamAPIWarningMessageHook == null) {
			// Set up our callback to recieve warning messages from Steam.
			// You must launch with "-debug_steamapi" in the launch args to recieve warnings.
			m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
			SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
		}
	}
	
	protected virtual void OnDestroy() {
		// Only the live instance shuts the API down; a destroyed duplicate leaves it running.
		if (s_instance != this) {
			return;
		}

		s_instance = null;

		if (!m_bInitialized) {
			return;
		}

		SteamAPI.Shutdown();
	}

	protected virtual void Update() {
		if (!m_bInitialized) {
			return;
		}
		
		// The stats request happens on the first initialised frame, and the callback object is
		// kept in a field so it stays alive.
		if (!_userStatsRequested)
		{
			m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
			_userStatsRequested = true;
			SteamUserStats.RequestCurrentStats();

		}

		// Batched so all achievements set since the last frame go out in one StoreStats call.
		if (_needStoreStats)
		{
			SteamUserStats.StoreStats();
			_needStoreStats = false;
		}

		// Run Steam client callbacks
		SteamAPI.RunCallbacks();
	}

	/// <summary>
	/// Called from SteamAPI.RunCallbacks in Update once the requested stats arrive; from then on
	/// SetAchievement is allowed.
	/// </summary>
	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!SteamManager.Initialized) return;
		_userStatsCallbackReceived = true;
	}
}
