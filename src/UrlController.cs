/*
 * Opens a link in the Steam overlay web page when Steam is initialized, and in the system browser
 * otherwise.
 */
using Steamworks;
using UnityEngine;

public class UrlController : MonoBehaviour
{
    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    public void OpenUrlStem(string url) 
    {
        if (SteamManager.Initialized == false)
        {
            Application.OpenURL(url);
            return;
        }
        SteamFriends.ActivateGameOverlayToWebPage(url, EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    }
}
