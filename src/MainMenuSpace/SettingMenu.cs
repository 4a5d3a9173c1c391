/*
 * Keeps the player's settings in one LastGameSetting, loaded in Awake, and mirrors them in a
 * SettingMenuView. OnEnable hooks handlers to the view's events; each handler stores the new value
 * and applies it at once (locale, mixer, vsync, anti-aliasing). Resolution and full screen go to
 * ResolutionController instead. Start waits for localization, fills the view and replays the
 * language choice; the apply button and quitting save, while disabling unhooks everything and
 * hides the panel.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace MainMenuSpace
{
    [RequireComponent(typeof(SettingMenuView))]
    public class SettingMenu : MonoBehaviour
    {
        [SerializeField] private AudioMixer _mixer;
        [SerializeField] private GameObject _settingPanel;
        [SerializeField] private SettingMenuView _settingMenuView;

        private ResolutionController _resolutionController;

        [field: Header("GameSettingLastCreateProfile")] 
        [SerializeField] private LastGameSetting _lastGameSetting;
        
        [SerializeField] private LocaleDictanory _localeDictanory;
        [SerializeField] private UniversalRenderPipelineAsset universalRenderPipelineAsset;

        public LastGameSetting LastGameSetting => _lastGameSetting;

        private int _currentFrameRate;
        
        private void Awake()
        {

            _lastGameSetting = LastGameSetting.Load();
            _resolutionController = new ResolutionController();
            _currentFrameRate = Application.targetFrameRate;
        }

        /// <summary>
        /// Start runs after OnEnable, so the handlers are already attached when the language event
        /// is raised at the end.
        /// </summary>
        private IEnumerator Start()
        {
            _settingMenuView.SetResolution(_resolutionController.GetListResolution(), _resolutionController.CurrentIndex);
            yield return LocalizationSettings.InitializationOperation;

            // A negative language means none was stored yet, so the index of the locale the
            // localization system already selected is used.
            if (_lastGameSetting.Language < 0)
            {
                _lastGameSetting.Language = GetLocale();
            }

            SetSetting();
            // Raising the view's event runs ChangeLocal, which applies the stored locale as if the
            // player had picked it.
            _settingMenuView.onLanguageChange?.Invoke(this, _lastGameSetting.Language);
        }

        #region Setting Subscribe

        private void SubscribeGameSetting()
        {
            _settingMenuView.onLanguageChange += ChangeLocal;
            _settingMenuView.onMoveChange += MoveChange;
            _settingMenuView.onRotateChange += RotateChange;
            _settingMenuView.onZoomChange += ChangeZoom;
            _settingMenuView.onVerticalChange += VerticalChange;
        }

        private void UnsubscribeGameSetting()
        {
            _settingMenuView.onLanguageChange -= ChangeLocal;
            _settingMenuView.onMoveChange -= MoveChange;
            _settingMenuView.onRotateChange -= RotateChange;
            _settingMenuView.onZoomChange -= ChangeZoom;
            _settingMenuView.onVerticalChange -= VerticalChange;
        }

        private void SubscribeSoundSetting()
        {
            _settingMenuView.onMusicValueChange += SetMusicVolume;
            _settingMenuView.onSoundValueChange += SetSoundVolume;
        }

        private void UnsubscribeSoundSetting()
        {
            _settingMenuView.onMusicValueChange -= SetMusicVolume;
            _settingMenuView.onSoundValueChange -= SetSoundVolume;
        }

        private void SubscribeGraphicsSetting()
        {
            _settingMenuView.onFullScreen += SetFullScreen;
            _settingMenuView.onResolutionChange += SetScreenResolution;
            _settingMenuView.onVsyn += VSynTurn;
            _settingMenuView.onAntilasingChange += AntiLasingTurn;
        }

        private void UnsubscribeGraphicsSetting()
        {
            _settingMenuView.onFullScreen -= SetFullScreen;
            _settingMenuView.onResolutionChange -= SetScreenResolution;
            _settingMenuView.onVsyn -= VSynTurn;
            _settingMenuView.onAntilasingChange -= AntiLasingTurn;
        }

        /// <summary>
        /// Handlers are attached on every enable and removed on every disable, so toggling the
        /// object never leaves duplicate subscriptions.
        /// </summary>
        private void OnEnable()
        {
            SubscribeGameSetting();
            SubscribeSoundSetting();
            SubscribeGraphicsSetting();
            
            _settingMenuView.onApplyButtonClick += ApplySetting;
        }

        private void OnDisable()
        {
            UnsubscribeGameSetting();
            UnsubscribeSoundSetting();
            UnsubscribeGraphicsSetting();
            
            _settingMenuView.onApplyButtonClick -= ApplySetting;
            
            // Hiding the panel here means the menu always comes back closed; OpenMenu refreshes
            // the controls before showing it.
            _settingPanel.SetActive(false);
        }

        #endregion
        
        #region Toggle Change

        /// <summary>
        /// The id is an index into the available locale list; it is stored at once and applied by a
        /// coroutine that waits if localization is still starting.
        /// </summary>
        public void ChangeLocal(object sender, int id)
        {
            _lastGameSetting.Language = id;
            StartCoroutine(SetLocale(id));
        }

        private IEnumerator SetLocale(int id)
        {
            yield return LocalizationSettings.InitializationOperation;
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[id];
        }

        private int GetLocale()
        {
            // FindIndex gives -1 when the selected locale is not in the list.
            return LocalizationSettings.AvailableLocales.Locales.FindIndex(l => l == LocalizationSettings.SelectedLocale);
        }

        private void MoveChange(object sender, float val)
        {
            _lastGameSetting.Move = val;
        }

        private void RotateChange(object sender, float val)
        {
            _lastGameSetting.Rotate = val;
        }

        private void ChangeZoom(object sender, float val)
        {
            _lastGameSetting.Zoom = val;
        }

        private void VerticalChange(object sender, bool val)
        {
            _lastGameSetting.Inverse = val;
        }

        #endregion

        #region Sound Setting

        private void SetMusicVolume(object sender, float volume)
        {
            _lastGameSetting.Music = volume;
            // Converts a linear slider value to decibels: 1 gives 0 dB, 0.5 about -6 dB, 0.1 gives
            // -20 dB; zero would make Log10 return negative infinity, so it maps to -80 dB.
            float value = volume > 0 ? Mathf.Log10(volume) * 20 : -80f;
            // The name must match a parameter exposed on the mixer; SetSoundVolume does the same
            // with Sound.
            _mixer.SetFloat("Music", value);
        }
        
        private void SetSoundVolume(object sender, float volume)
        {
            _lastGameSetting.Sound = volume;
            float value = volume > 0 ? Mathf.Log10(volume) * 20 : -80f;
            _mixer.SetFloat("Sound", value);
        }

        #endregion

        #region Graphics Setting

        private void SetScreenResolution(object sender, int index)
        {
            _resolutionController.SetResolution(index);
        }

        private void SetFullScreen(object sender, bool isFull)
        {
            _resolutionController.SetFullScreen(isFull);
        }

        public void VSynTurn(object sender, bool val)
        {
            _lastGameSetting.Vsync = val;
            // 1 waits for every vertical blank, 0 turns vsync off.
            QualitySettings.vSyncCount = val ? 1 : 0;
        }

        public void AntiLasingTurn(object sender, bool val)
        {
            // Stored inverted: 0 means anti-aliasing on and 1 off, which SetSetting maps back with
            // the == 0 test.
            _lastGameSetting.Anti_Alysing = val ? 0 : 1;

            // Without a CameraController instance the value is only stored.
            if (CameraController.Instance != null)
            {
                CameraController.Instance.UpdateAntiAliasing();
            }
        }

        #endregion
        
        public void OpenMenu()
        {
            SetSetting();
            _settingPanel.SetActive(true);
        }
        
        private void ApplySetting(object sender, EventArgs e)
        {
            // Only this and quitting write the setting; closing the panel any other way keeps
            // edited values in memory without saving them.
            _lastGameSetting.Save();
            _settingPanel.SetActive(false);
        }
        
        public void SetSetting()
        {
            // Fills the controls from stored values first, then passes the same values to the
            // view's change methods so what they drive matches the saved setting; volumes are only
            // shown on their sliders here and reach the mixer when the view raises its sound
            // events.
            _settingMenuView.SetSettingGameplay(
                _lastGameSetting.Move,
                _lastGameSetting.Rotate,
                _lastGameSetting.Zoom,
                _lastGameSetting.Inverse
                );
            _settingMenuView.SetSettingSound(_lastGameSetting.Music, _lastGameSetting.Sound);
            _settingMenuView.SetSettingGraphic(_lastGameSetting.Anti_Alysing == 0 ? true : false, _lastGameSetting.Vsync);
            _settingMenuView.SetLanguage(_lastGameSetting.Language);

            _settingMenuView.OnLanguageChange(_lastGameSetting.Language);
            _settingMenuView.OnAntilasingSettingChange(_lastGameSetting.Anti_Alysing == 0 ? true : false);
            _settingMenuView.OnVsyns(_lastGameSetting.Vsync);
            _settingMenuView.OnMoveSlilderChange(_lastGameSetting.Move);
            _settingMenuView.OnRotateSliderChange(_lastGameSetting.Rotate);
            _settingMenuView.OnZoomSliderChange(_lastGameSetting.Zoom);
            _settingMenuView.OnVerticalChange(_lastGameSetting.Inverse);
        }

        private void OnApplicationQuit()
        {
            // Saves whatever the setting holds at quit, including changes made since the last
            // apply, because every handler writes into it as soon as a control changes.
            _lastGameSetting.Save();
        }
    }
}
