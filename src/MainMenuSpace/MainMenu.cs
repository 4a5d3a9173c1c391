/*
 * Public menu actions for play, tutorial, settings, a confirmation window and quitting, mostly
 * handing off to ProgressManager, which Awake initialises before any of them are used.
 */
using Optimisation;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MainMenuSpace
{
    public class MainMenu : MonoBehaviour
    {
        [SerializeField] private SettingMenu _settingMenu;
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _tutorialMenu;
        [SerializeField] private Scene _tutor;
        [SerializeField] private GameObject _acceptWindows;
        [SerializeField] private ProfileManagerMenu _profileManagerMenu;
        
        private void Awake()
        {
            SceneManager.GetSceneByName("TutorialScene");
            ProgressManager.Init();
        }

        public void CheckProfile()
        {
            _profileManagerMenu.CheckProfilCount();
        }

        public void OpenSettingMenu()
        {
            _settingMenu.OpenMenu();
        }

        public void ExitGame()
        {
            Application.Quit();
        }

        public void PlayGame()
        { 
            // With at least one active scene recorded, play continues straight away; otherwise the
            // animator gets the Next trigger and nothing is loaded here.
            if (ProgressManager.ActiveSceneCount > 0)
            {
                ProgressManager.LoadNextScene();
            }
            else
            {
                _animator.SetTrigger("Next");
            }
        }

        public void OpenAcceptWindows(bool open)
        {
            _acceptWindows.gameObject.SetActive(open);
        }

        public void LoadNextScene()
        {
            // Resets to the default scene list and drops the recorded run before loading, so this
            // starts a fresh run rather than continuing.
            ProgressManager.SetDefaultScenes();
            BuildingProgresSaver.Reset();
            ProgressManager.LoadNextScene();
        }

        public void PlayTutorial()
        {
            ProgressManager.LoadTutorialScene();
        }
    }
}
