/*
 * Toggles the pause menu with Escape, blocking clicks under a half-transparent shade and pausing
 * the camera through the static CameraController.IsPaused. IsActive is a static flag other code
 * can read; Start clears it because statics keep their value across scene loads.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour
{
    [SerializeField] private Transform panelRoot;
    [SerializeField] private Image shadeImage;
    [SerializeField] private Transform confirmationWindow;
    [SerializeField] private GameObject settingsPanel;
    [SerializeField] private GameObject guidePanel;

    public static bool IsActive = false;

    private void Start()
    {
        IsActive = false;
    }

    public void ShowPanel()
    {
        IsActive = true;
        shadeImage.raycastTarget = true;
        shadeImage.DOFade(.5f, 0.5f);
        panelRoot.gameObject.SetActive(true);
        CameraController.IsPaused = true;
    }

    public void HidePanel()
    {
        IsActive = false;
        shadeImage.raycastTarget = false;
        shadeImage.DOFade(0f, 0.5f);
        panelRoot.gameObject.SetActive(false);
        confirmationWindow.gameObject.SetActive(false);
        CameraController.IsPaused = false;
    }

    public void GoToMainMenu()
    {
        // The camera pause is cleared before leaving, since the static flag would otherwise stay
        // set in the next scene.
        CameraController.IsPaused = false;
        ProgressManager.LoadMainMenuScene();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // One press closes only the topmost layer, checked in this order, and the comics and
            // end-game panels swallow Escape. UIDeckPanel.Instance and EndGamePanel.Instance are
            // read without a null check, so both must exist.
            if (settingsPanel.activeSelf)
            {
                settingsPanel.gameObject.SetActive(false);
                return;
            }
            if (guidePanel.activeSelf)
            {
                guidePanel.gameObject.SetActive(false);
                return;
            }
            if (UIDeckPanel.Instance.isActiveAndEnabled)
            {
                UIDeckPanel.Instance.HidePannel();
                return;
            }
            if (SecondComicsHardcodePanel.Instance != null && SecondComicsHardcodePanel.Instance.IsActive)
            {
                return;
            }
            if (EndGamePanel.Instance.gameObject.activeSelf)
            {
                return;
            }
            if (panelRoot.gameObject.activeSelf)
                HidePanel();
            else ShowPanel();
        }
    }
}
