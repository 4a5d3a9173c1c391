/*
 * The main menu: MainMenu with its buttons, the accept window before a new run, the disclaimer,
 * the version label, the profile panel with its three slots and the settings panel with its tabs.
 * Labels read the MainMenu string table of the selected locale.
 */
using System.Linq;
using MainMenuSpace;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using static UnityEngine.SceneBuilding;

/// <summary>
/// Builds the main menu scene. The settings menu is built first because the profile menu takes it,
/// and the MainMenu fields take both menus.
/// </summary>
public static class MainMenuScene
{
    public const string Name = "MainMenu";
    /// <summary>
    /// Every Label builds its LocalizedString from this table name and its key.
    /// </summary>
    const string Table = "MainMenu";

    public static void Build()
    {
        var canvas = Make("Canvas", null, typeof(Canvas));
        // MainMenu sits at the scene root rather than under the canvas, and the buttons reach it
        // only through persistent listeners.
        var mainMenu = Make("MainMenu", null, typeof(MainMenu)).GetComponent<MainMenu>();
        var settingMenu = BuildSettingMenu(canvas.transform);
        var profileMenu = BuildProfileMenu(canvas.transform, settingMenu);

        var menu = Make("Menu", canvas.transform, typeof(Animator));
        var play = ButtonWithLabel(menu.transform, "Play", "Play");
        // The Play button gets two listeners, added in order: CheckProfile first, then PlayGame.
        play.onClick.AddPersistentListener(mainMenu, "CheckProfile");
        play.onClick.AddPersistentListener(mainMenu, "PlayGame");
        // NewRun passes true to OpenAcceptWindows. The No button in the accept window passes false
        // to the same method.
        ButtonWithLabel(menu.transform, "NewRun", "NewRun").onClick.AddPersistentListener(mainMenu, "OpenAcceptWindows", true);
        // The Tutorial button gets its own TutorialMenu parent so that whole group can be handed
        // to MainMenu as _tutorialMenu.
        var tutorialMenu = Make("TutorialMenu", menu.transform);
        ButtonWithLabel(tutorialMenu.transform, "Tutorial", "Tutorial").onClick.AddPersistentListener(mainMenu, "PlayTutorial");
        ButtonWithLabel(menu.transform, "Profiles", "Profiles").onClick.AddPersistentListener(profileMenu, "OpenPanel");
        ButtonWithLabel(menu.transform, "Settings", "Settings").onClick.AddPersistentListener(mainMenu, "OpenSettingMenu");
        ButtonWithLabel(menu.transform, "Exit", "Exit").onClick.AddPersistentListener(mainMenu, "ExitGame");
        // The true argument also finds inactive buttons, so the nested Tutorial button gets a
        // highlighter as well. Buttons under Links and AcceptWindow lie outside Menu and get none.
        foreach (var button in menu.GetComponentsInChildren<Button>(true)) // a label lights up under the pointer
            button.gameObject.AddComponent<ButtonHiliter>().Set("_textHighlite", button.GetComponentInChildren<TextMeshProUGUI>()).Set("_changeColor", Color.yellow);
        var links = Make("Links", canvas.transform, typeof(UrlController)).GetComponent<UrlController>();
        // The link is stored in the listener as a fixed string argument to OpenUrl.
        ButtonWithLabel(links.transform, "Community", "Community").onClick.AddPersistentListener(links, "OpenUrl", "https://example.com/community");

        var accept = Make("AcceptWindow", canvas.transform);
        Label(accept.transform, "Text", "NewRunQuestion");
        // Yes goes to LoadNextScene. The window starts hidden and is shown only through
        // OpenAcceptWindows.
        ButtonWithLabel(accept.transform, "Yes", "Yes").onClick.AddPersistentListener(mainMenu, "LoadNextScene");
        ButtonWithLabel(accept.transform, "No", "No").onClick.AddPersistentListener(mainMenu, "OpenAcceptWindows", false);
        accept.SetActive(false);

        mainMenu.Set("_settingMenu", settingMenu)
            .Set("_animator", menu.GetComponent<Animator>())
            .Set("_tutorialMenu", tutorialMenu)
            .Set("_tutor", Resources.Load<Scene>("Scenes/GamePlayTutorial_free"))
            .Set("_acceptWindows", accept)
            .Set("_profileManagerMenu", profileMenu);

        // The version label's object carries both the text and VersionNumber, and VersionNumber is
        // given that same text.
        var version = Make("Version", canvas.transform, typeof(TextMeshProUGUI), typeof(VersionNumber));
        version.GetComponent<VersionNumber>().Set("versionText", version.GetComponent<TextMeshProUGUI>());

        // The disclaimer is made after every other child of the canvas.
        BuildDisclaimer(canvas.transform);
    }

    static void BuildDisclaimer(Transform parent)
    {
        // Two components share this object. DisclaimeryView gets the three buttons, and Disclaimer
        // gets the window, the survey text and _isMainMenu set to true.
        var disclaimer = Make("Disclaimer", parent, typeof(DisclaimeryView), typeof(Disclaimer));
        var window = Make("Window", disclaimer.transform, typeof(MainMenuDisclamerView));
        Label(window.transform, "Text", "Disclaimer");
        var url = Make("SurveyUrl", window.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        // The survey link is set as plain text and is not localized, unlike the labels.
        url.text = "https://example.com/survey";
        disclaimer.GetComponent<DisclaimeryView>()
            .Set("_acceptButton", ButtonWithLabel(window.transform, "Accept", "Accept"))
            .Set("_addWhiteListButton", ButtonWithLabel(window.transform, "Wishlist", "Wishlist"))
            .Set("_surveyButton", ButtonWithLabel(window.transform, "Survey", "Survey"));
        disclaimer.GetComponent<Disclaimer>()
            .Set("_disclaimerWindow", window)
            .Set("_urlSurvey", url)
            .Set("_isMainMenu", true);
    }

    /// <summary>
    /// Each of the three slots holds a Create button, which stays visible, and a Profile object
    /// with Select and Delete, which starts hidden. Every listener gets its slot index as its
    /// argument.
    /// </summary>
    static ProfileManagerMenu BuildProfileMenu(Transform parent, SettingMenu settingMenu)
    {
        var profileMenu = Make("ProfileManagerMenu", parent, typeof(ProfileManagerMenu)).GetComponent<ProfileManagerMenu>();
        var playerName = Make("PlayerName", profileMenu.transform, typeof(TextMeshProUGUI));
        var panel = Make("Panel", profileMenu.transform);
        var slots = new SelectProfileButton[3];
        for (int i = 0; i < slots.Length; i++)
        {
            var slot = Make("Slot" + i, panel.transform);
            ButtonWithLabel(slot.transform, "Create", "CreateProfile").onClick.AddPersistentListener(profileMenu, "CreateButton", i);
            var profile = Make("Profile", slot.transform, typeof(Image), typeof(SelectProfileButton));
            // The format prefixes "00" to the one-based index, so slot 0 shows 001 and slot 2
            // shows 003.
            Make("Name", profile.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = string.Format("00{0}", i + 1);
            ButtonWithLabel(profile.transform, "Select", "SelectProfile").onClick.AddPersistentListener(profileMenu, "ChangeProfile", i);
            ButtonWithLabel(profile.transform, "Delete", "DeleteProfile").onClick.AddPersistentListener(profileMenu, "DestroyButton", i);
            // _id matches the index passed to CreateButton, ChangeProfile and DestroyButton, which
            // ties the view to the same slot.
            slots[i] = profile.GetComponent<SelectProfileButton>()
                .Set("_id", i)
                .Set("_icon", profile.GetComponent<Image>())
                .Set("_selectedProfile", Resources.Load<Sprite>("UI/Profile/Selected"))
                .Set("_profile", Resources.Load<Sprite>("UI/Profile/Profile"));
            profile.SetActive(false);
        }
        var apply = ButtonWithLabel(panel.transform, "Apply", "Apply");
        // The method name is passed exactly as spelled, ClocePanel.
        apply.onClick.AddPersistentListener(profileMenu, "ClocePanel");
        // The whole slot panel starts hidden, and _holderProfile refers to it.
        panel.SetActive(false);
        return profileMenu.Set("_settingMenu", settingMenu)
            .Set("_playerName", playerName.GetComponent<TextMeshProUGUI>())
            .Set("_applyButton", apply.gameObject)
            .Set("_holderProfile", panel)
            .Set("_profiles", slots);
    }

    /// <summary>
    /// Each page name produces a tab button, named for example GameTab, and a matching holder,
    /// GamePage. CategoryButton's _index ties tab i to holders[i]: 0 Game, 1 Sound, 2 Graphics.
    /// </summary>
    internal static SettingMenu BuildSettingMenu(Transform parent)
    {
        var root = Make("SettingMenu", parent, typeof(SettingMenuView), typeof(SettingMenu));
        var panel = Make("Panel", root.transform);
        var tabs = Make("Tabs", panel.transform);
        string[] pages = { "Game", "Sound", "Graphics" };
        var buttons = new CategoryButton[pages.Length];
        var holders = new GameObject[pages.Length];
        for (int i = 0; i < pages.Length; i++)
        {
            // The page name also serves as the tab label's key in the MainMenu table.
            var tab = ButtonWithLabel(tabs.transform, pages[i] + "Tab", pages[i]);
            buttons[i] = tab.gameObject.AddComponent<CategoryButton>()
                .Set("_changeButton", tab)
                .Set("_text", tab.GetComponentInChildren<TextMeshProUGUI>())
                .Set("_index", i)
                .Set("_selectColor", Color.white)
                .Set("_diselectedColor", Color.gray);
            holders[i] = Make(pages[i] + "Page", panel.transform);
        }

        var language = Control<TMP_Dropdown>(holders[0], "Language");
        // The options are the locale names available when the scene is built, in the order
        // LocalizationSettings lists them.
        language.AddOptions(LocalizationSettings.AvailableLocales.Locales.Select(l => l.name).ToList());
        var master = Control<Slider>(holders[1], "Master");
        // The master slider is built and assigned as _masterVolumeSlider but starts hidden.
        master.gameObject.SetActive(false);
        // The Control calls inside this chain create their objects in chain order. The Game page
        // gets Language, Move, Rotate, Zoom, Invert; Sound gets Master, Music, Sound; Graphics
        // gets Resolution, FullScreen, AntiAliasing, VSync.
        var view = root.GetComponent<SettingMenuView>()
            .Set("categoryButtons", buttons)
            .Set("_holdersCategoryButton", holders)
            .Set("_languageDropDown", language)
            .Set("_moveSlider", Control<Slider>(holders[0], "Move"))
            .Set("_rotateSlider", Control<Slider>(holders[0], "Rotate"))
            .Set("_zoomSlider", Control<Slider>(holders[0], "Zoom"))
            .Set("_vertical", Control<Toggle>(holders[0], "Invert"))
            .Set("_masterVolumeSlider", master)
            .Set("_musicSlider", Control<Slider>(holders[1], "Music"))
            .Set("_soundSlider", Control<Slider>(holders[1], "Sound"))
            .Set("_resolutionDropDown", Control<TMP_Dropdown>(holders[2], "Resolution"))
            .Set("_fullScreenToggle", Control<Toggle>(holders[2], "FullScreen"))
            .Set("_antiAliasing", Control<Toggle>(holders[2], "AntiAliasing"))
            .Set("_vsynsToggle", Control<Toggle>(holders[2], "VSync"))
            .Set("_applyButton", ButtonWithLabel(panel.transform, "Apply", "Apply"))
            .Set("_canCangeLanguage", true);
        // Close deactivates the panel directly through GameObject.SetActive and does not go
        // through SettingMenu.
        ButtonWithLabel(panel.transform, "Close", "Close").onClick.AddPersistentListener(panel, "SetActive", false);
        panel.SetActive(false);

        return root.GetComponent<SettingMenu>()
            .Set("_mixer", Resources.Load<AudioMixer>("Audio/Mixer"))
            .Set("_settingPanel", panel)
            .Set("_settingMenuView", view);
    }

    /// <summary>A control named after what it sets, with its label from the string table.</summary>
    static T Control<T>(GameObject page, string name) where T : Component
    {
        // The object's name doubles as its label key, so a control named Zoom reads the Zoom
        // entry.
        var control = Make(name, page.transform, typeof(T));
        Label(control.transform, "Label", name);
        return control.GetComponent<T>();
    }

    static Button ButtonWithLabel(Transform parent, string name, string key)
    {
        var button = Make(name, parent, typeof(Button)).GetComponent<Button>();
        Label(button.transform, "Label", key);
        return button;
    }

    /// <summary>A text that shows the entry of the MainMenu table for the selected locale.</summary>
    static TextMeshProUGUI Label(Transform parent, string name, string key)
    {
        // OnUpdateString is wired to set_text, the setter of the text property, so each localized
        // string resolved for the key is written into the label.
        var label = Make(name, parent, typeof(TextMeshProUGUI), typeof(LocalizeStringEvent));
        var text = label.GetComponent<TextMeshProUGUI>();
        var localize = label.GetComponent<LocalizeStringEvent>().Set("StringReference", new LocalizedString(Table, key));
        localize.OnUpdateString.AddPersistentListener(text, "set_text");
        return text;
    }
}
