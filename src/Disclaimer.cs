/*
 * Drives a disclaimer window by listening to the view's three button events. These open the survey
 * link, open the Steam store overlay, or close the window. Outside the main menu, accepting loads
 * the main menu scene instead of hiding the window. A static Instance lets other code queue the
 * window through a PanelQueue that is added at Awake.
 */
using Steamworks;
using TMPro;
using UnityEngine;

public class Disclaimer : MonoBehaviour
{
    [SerializeField] private GameObject _disclaimerWindow;   
    [SerializeField] private TextMeshProUGUI _urlSurvey;

    private DisclaimeryView _view;

    public static Disclaimer Instance;
    private PanelQueue _panelQueue;

    [SerializeField] private bool _isMainMenu = default;

    // Steam app id of the store page to open.
    private const uint StorePageAppId = 0u;
    
    private void Awake()
    {
        if (Instance == null)
            Instance = this;

        _view = GetComponent<DisclaimeryView>();
        _panelQueue = gameObject.AddComponent<PanelQueue>();
    }

    private void OpenSurvey(object sender, System.EventArgs e)
    {     
        // The URL is whatever text the label holds at the moment of the click.
        Application.OpenURL(_urlSurvey.text);
    }
    
    private void OpenSteamProjectPage(object sender, System.EventArgs e)
    {
        SteamFriends.ActivateGameOverlayToStore(new AppId_t(StorePageAppId), EOverlayToStoreFlag.k_EOverlayToStoreFlag_None);
    }

    private void OnEnable()
    {
        _view.onAcceptButtonClick += CloseDiscaleimer;
        _view.onSurveyButtonClick += OpenSurvey;
        _view.onAddWhiteListButtonClick += OpenSteamProjectPage;
    }

    private void OnDisable()
    {
        _view.onAcceptButtonClick -= CloseDiscaleimer;
        _view.onSurveyButtonClick -= OpenSurvey;
        _view.onAddWhiteListButtonClick -= OpenSteamProjectPage;
    }
    
    public void OpenDislaimerWindows()
    {      
        _disclaimerWindow.SetActive(true);
    }

    public void OpenDisclaimerMenu()
    {        
        _disclaimerWindow.SetActive(true);
    }
    public static void OpenWindows()
    {
        // The window is opened through the panel queue rather than directly, so TryShow decides
        // when OpenDislaimerWindows runs.
        Instance._panelQueue.TryShow(Instance.OpenDislaimerWindows);
    }

    private void CloseDiscaleimer(object sender, System.EventArgs e)
    { 
        // When _isMainMenu is false the window is never hidden here; the scene change replaces it.
        if (_isMainMenu == false)
        {
            ProgressManager.LoadMainMenuScene();
            return;
        }      
        _disclaimerWindow.SetActive(false);
    }
    private void OnDestroy()
    {
        Instance = null;
    }
}
