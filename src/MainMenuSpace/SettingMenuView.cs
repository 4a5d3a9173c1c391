/*
 * Bridges the settings menu's UI controls and the code that stores and applies settings. Each
 * slider, toggle and dropdown is wired in OnEnable to a handler that re-raises its value as a C#
 * event, and unwired in OnDisable, so control changes only reach listeners while the menu is
 * active. The SetSetting methods push stored values back into the controls; because Unity's value
 * setters fire onValueChanged when a value actually changes, these pushes also raise events while
 * enabled. Category tabs work by index: the button at index i shows the holder panel at index i.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MainMenuSpace
{
    public class SettingMenuView : MonoBehaviour
    {
        /// <summary>
        /// Paired by index with _holdersCategoryButton, so both lists need the same order and
        /// length, and at least one entry, because OnEnable always opens index 0.
        /// </summary>
        [Header("CategorySetting")]
        [SerializeField] List<CategoryButton> categoryButtons = new List<CategoryButton>();
        [SerializeField] List<GameObject> _holdersCategoryButton = new List<GameObject>();

        [Header("SoundSetting")]
        [SerializeField] Slider _masterVolumeSlider;
        [SerializeField] Slider _musicSlider;
        [SerializeField] Slider _soundSlider;

        [Header("GraphicsSetting")]
        [SerializeField] TMP_Dropdown _resolutionDropDown;
        [SerializeField] Toggle _fullScreenToggle;
        [SerializeField] Toggle _antiAliasing;
        [SerializeField] protected Toggle _vsynsToggle;

        [Header("GameSetting")]
        [SerializeField] TMP_Dropdown _languageDropDown;
        [SerializeField] Slider _moveSlider;
        [SerializeField] Slider _rotateSlider;
        [SerializeField] public Slider _zoomSlider;
        [SerializeField] Toggle _vertical;

        [Header("Button")]
        [SerializeField] Button _applyButton;

        public event EventHandler<float> onMoveChange;
        public event EventHandler<float> onRotateChange;
        public event EventHandler<float> onZoomChange;
        public event EventHandler<bool> onVerticalChange;
        public event EventHandler<float> onMusicValueChange;
        public event EventHandler<float> onSoundValueChange;
        public event EventHandler<int> onResolutionChange;
        public event EventHandler<bool> onAntilasingChange;
        public event EventHandler<bool> onFullScreen;
        public event EventHandler onApplyButtonClick;
        public event EventHandler<bool> onVsyn;
        /// <summary>
        /// Unlike the members above, this is a plain delegate field rather than an event, so
        /// outside code can assign or invoke it as well as add handlers.
        /// </summary>
        public EventHandler<int> onLanguageChange;

        [SerializeField] bool _canCangeLanguage;

        private void Start()
        {
            foreach (CategoryButton btn in categoryButtons)
            {
                btn.onChange += SelectButton;
            }

            // Start runs after OnEnable, so the listener is already attached and switching the
            // toggle on here also raises onFullScreen; in windowed mode the toggle keeps its
            // serialized state.
            if (Screen.fullScreen)
            {
                _fullScreenToggle.isOn = Screen.fullScreen;
            }
        }

        /// <summary>
        /// Values equal to the current control values raise nothing; changed values raise the
        /// matching event while the menu is enabled.
        /// </summary>
        public void SetSettingGameplay(float move, float rotate, float zoom, bool inverse)
        {
            _moveSlider.value = move;
            _rotateSlider.value = rotate;
            _zoomSlider.value = zoom;
            _vertical.isOn = inverse;
        }

        /// <summary>
        /// The explicit handler calls raise the sound events even when the sliders already held
        /// these values or the view is disabled and its listeners are detached.
        /// </summary>
        public void SetSettingSound(float music, float sound)
        {
            _musicSlider.value = music;
            _soundSlider.value = sound;
            OnMusicValueChange(music);
            OnSoundValueChange(sound);
        }

        public void SetSettingGraphic(bool anti, bool syn)
        {
            _antiAliasing.isOn = anti;
            _vsynsToggle.isOn = syn;
        }

        /// <summary>
        /// Notifies listeners directly, after the dropdown write, so they hear the language even if
        /// the index was unchanged.
        /// </summary>
        public void SetLanguage(int language)
        {
            _languageDropDown.value = language;
            onLanguageChange?.Invoke(this, language);
        }

        private void SubscribeGameSetting()
        {
            _languageDropDown.onValueChanged.AddListener(OnLanguageChange);
            _moveSlider.onValueChanged.AddListener(OnMoveSlilderChange);
            _rotateSlider.onValueChanged.AddListener(OnRotateSliderChange);
            _zoomSlider.onValueChanged.AddListener(OnZoomSliderChange);
            _vertical.onValueChanged.AddListener(OnVerticalChange);
        }

        /// <summary>
        /// Must remove the same method groups that the Subscribe methods added, or the controls
        /// keep calling into this view after it is disabled.
        /// </summary>
        private void UnsubscribeGameSetting()
        {
            _languageDropDown.onValueChanged.RemoveListener(OnLanguageChange);
            _moveSlider.onValueChanged.RemoveListener(OnMoveSlilderChange);
            _rotateSlider.onValueChanged.RemoveListener(OnRotateSliderChange);
            _zoomSlider.onValueChanged.RemoveListener(OnZoomSliderChange);
            _vertical.onValueChanged.RemoveListener(OnVerticalChange);
        }

        private void SubscribeSoundSetting()
        {
            _musicSlider.onValueChanged.AddListener(OnMusicValueChange);
            _soundSlider.onValueChanged.AddListener(OnSoundValueChange);
        }

        private void UnsubscribeSoundSetting()
        {
            _musicSlider.onValueChanged.RemoveListener(OnMusicValueChange);
            _soundSlider.onValueChanged.RemoveListener(OnSoundValueChange);
        }

        private void SubscibeGraphicsSetting()
        {
            _resolutionDropDown.onValueChanged.AddListener(OnResolutionChange);
            _fullScreenToggle.onValueChanged.AddListener(OnFullScreen);
            _vsynsToggle.onValueChanged.AddListener(OnVsyns);
            _antiAliasing.onValueChanged.AddListener(OnAntilasingSettingChange);
        }

        private void UnsubscibeGraphicsSetting()
        {
            _resolutionDropDown.onValueChanged.RemoveListener(OnResolutionChange);
            _fullScreenToggle.onValueChanged.RemoveListener(OnFullScreen);
            _vsynsToggle.onValueChanged.RemoveListener(OnVsyns);
            _antiAliasing.onValueChanged.RemoveListener(OnAntilasingSettingChange);
        }

        /// <summary>
        /// Writing the value back is harmless when called from the dropdown's own listener: the
        /// setter ignores an unchanged value, so it does not recurse.
        /// </summary>
        public void OnLanguageChange(int val)
        {
            _languageDropDown.value = val;
            onLanguageChange?.Invoke(this, val);
        }

        public void OnMoveSlilderChange(float val)
        {
            onMoveChange?.Invoke(this, val);
        }

        public void OnRotateSliderChange(float val)
        {
            onRotateChange?.Invoke(this, val);
        }   
        
        public void OnZoomSliderChange(float val)
        {
            onZoomChange?.Invoke(this, val);
        }   
        
        public void OnVerticalChange(bool val)
        {
            onVerticalChange?.Invoke(this, val);
        }

        private void OnFullScreen(bool val)
        {
            onFullScreen?.Invoke(this, val);
        }

        public void OnVsyns(bool val)
        {
            onVsyn?.Invoke(this, val);
        }

        private void OnResolutionChange(int val)
        {
            onResolutionChange?.Invoke(this, val);
        }

        /// <summary>
        /// Can also be called from outside to set the toggle and notify in one step; from the
        /// toggle's own callback, the unchanged value causes no second callback.
        /// </summary>
        public void OnAntilasingSettingChange(bool val)
        {
            _antiAliasing.isOn = val;
            onAntilasingChange?.Invoke(this, val);
        }

        /// <summary>
        /// For example, SetSettingSound(0.5f, …) lands here, sets the slider to 0.5 (a no-op if it
        /// already held 0.5) and raises onMusicValueChange with 0.5.
        /// </summary>
        public void OnMusicValueChange(float volume)
        {
            _musicSlider.value = volume;
            onMusicValueChange?.Invoke(this, volume);
        }

        public void OnSoundValueChange(float volume)
        {
            _soundSlider.value = volume;
            onSoundValueChange?.Invoke(this, volume);
        }

        /// <summary>
        /// Reopening the menu always resets it to the first category tab.
        /// </summary>
        private void OnEnable()
        {
            SubscribeGameSetting();
            SubscribeSoundSetting();
            SubscibeGraphicsSetting();
            SelectButton(this, 0);
            categoryButtons[0].Select();
            _applyButton.onClick.AddListener(OnApplyButtonClick);
        }

        private void OnDisable()
        {
            UnsubscribeGameSetting();
            UnsubscribeSoundSetting();
            UnsubscibeGraphicsSetting();
            _applyButton.onClick.RemoveListener(OnApplyButtonClick);
        }

        /// <summary>
        /// Replaces the whole option list before selecting, so index must be valid for the new
        /// list; RefreshShownValue updates the caption even when the index did not change and no
        /// callback fired.
        /// </summary>
        public void SetResolution(List<string> option, int index)
        {
            _resolutionDropDown.ClearOptions();
            _resolutionDropDown.AddOptions(option);
            _resolutionDropDown.value = index;
            _resolutionDropDown.RefreshShownValue();
        }

        private void OnApplyButtonClick()
        {
            onApplyButtonClick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handler for every CategoryButton's onChange; it hides all panels and deselects all
        /// buttons first, so exactly one pair is active afterwards, and an index beyond either list
        /// throws.
        /// </summary>
        private void SelectButton(object sender, int index)
        {
            _holdersCategoryButton.ForEach(hol => {
                hol.SetActive(false);
            });
            categoryButtons.ForEach(but =>
            {
                but.DisselectButton();
            });

            categoryButtons[index].Select();
            _holdersCategoryButton[index].SetActive(true);
        }

        /// <summary>
        /// Category subscriptions live from Start to OnDestroy, unlike the control listeners that
        /// follow enable and disable.
        /// </summary>
        private void OnDestroy()
        {
            foreach (CategoryButton btn in categoryButtons)
            {
                btn.onChange -= SelectButton;
            }
        }
    }
}
