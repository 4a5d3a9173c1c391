/*
 * Drives the profile selection panel. Profiles are save files named by slot index, and slot -1 is
 * a reserve profile with no button, used when no slot is selected. Start reads the selected slot,
 * moves stray saves into free slots, and shows the buttons of slots that have a save. Every
 * profile switch goes through LoadProfile, which also stores the slot as the current player.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class ProfileManagerMenu : MonoBehaviour
{
    [SerializeField] private MainMenuSpace.SettingMenu _settingMenu;
    [SerializeField] private TextMeshProUGUI _playerName;
    [SerializeField] private GameObject _applyButton;

    [SerializeField] private GameObject _holderProfile; 

    [Header("Profiles")]
    [SerializeField] private List<SelectProfileButton> _profiles = new List<SelectProfileButton>();
    private int _currentProfile = -1;

    void Start()
    {
        // A non-numeric current player, such as the default "Player", counts as no selection.
        if (!int.TryParse(PlayerPrefs.GetString("CurrentPlayer", "-1"), out _currentProfile))
            _currentProfile = -1;
        InitProfile();
        _holderProfile.SetActive(true);
        UpdateProfile();
        _holderProfile.SetActive(false);
        // Slot 0 is shown as "001".
        _playerName.text = _currentProfile > -1 ? string.Format("00{0}",_currentProfile + 1) : "";
    }

    void LoadProfile(int id)
    {
        ProfileManager.Load(id.ToString());
        _currentProfile = id;
    }
 
    /// <summary>
    /// Loading a slot without a save creates and saves a fresh profile. The button then reads that
    /// profile's values before ChangeProfile selects it.
    /// </summary>
    public void CreateButton(int id)
    {
        var currentProfile = id;
        LoadProfile(id);
        var button = _profiles[id];  
        button.gameObject.SetActive(true);
        button.Init();
        ProfileManager.Save();
        ChangeProfile(id);
        if (currentProfile != -1) return;
        LoadProfile(-1);
    }

    /// <summary>
    /// Deleting the selected slot falls back to the reserve profile, which leaves _currentProfile
    /// at -1 and hides the apply button.
    /// </summary>
    public void DestroyButton(int id)
    {  
        ProfileManager.Remove(id.ToString()); 
        UpdateProfile(); 
        _profiles[id].gameObject.SetActive(false);
        if (_currentProfile == id)
        {
            LoadReserveProfile();
        }
        CheckActiveProfile();
    }

    void LoadReserveProfile()
    {
        LoadProfile(-1);
        ProfileManager.Save();
        _playerName.text = "";
    }

    /// <summary>
    /// The previous button is deselected before loading, because LoadProfile overwrites
    /// _currentProfile.
    /// </summary>
    public void ChangeProfile(int id)
    {
        if (_currentProfile != -1)
        {
            _profiles[_currentProfile].SetProfile(false);
        }
        LoadProfile(id);
        _settingMenu.SetSetting();
        _profiles[_currentProfile].SetProfile(true);
        _playerName.text = _currentProfile >= 0 ? string.Format("00{0}", _currentProfile + 1) : "";
        UpdateProfile();
        CheckActiveProfile();
    }

    void UpdateProfile()
    {
       // Shows only the buttons of slots that have a save, and leaves the other buttons unchanged.
       var saveMames =  ProfileManager.GetAllSavesName();
       for(int i =0; i < _profiles.Count; i++)
        {
            if (saveMames.Contains(i.ToString()))
            {
                _profiles[i].gameObject.SetActive(true); 
                _profiles[i].SetProfile(i == _currentProfile);
            }
        }
    }

    void InitProfile()
    {
        var saveMames = ProfileManager.GetAllSavesName();
        int recreateCount = 0;
        // Each Load switches the current player, so the selected slot is reloaded after the loop.
        foreach (var item in saveMames)
        {
            // Numbers up to 2, including -1, keep their slot, though -1 has no button. "Player"
            // becomes the reserve slot -1. Any other name moves to the lowest free slot; for
            // example, saves "0" and "abc" put "abc" into slot 1.
            if (int.TryParse(item, out int number) && number <= 2)
            {
                ProfileManager.Load(item);
                if (number > -1) _profiles[number].Init();
                continue;
            }else if (item == "Player")
            {
                RecreateProfile(-1, item);
                continue;
            }
            while (saveMames.Contains(recreateCount.ToString())) recreateCount += 1;
            RecreateProfile(recreateCount, item); 
            recreateCount += 1;
        }
        if(_currentProfile != -1)
        {
            LoadProfile(_currentProfile);
        }
    }

    public void RecreateProfile(int index, string item)
    {  
        string actualName = index.ToString();

        // Load must come before Remove, so the data is still in memory when SaveAs writes it under
        // the slot name. The button reads its values in between.
        ProfileManager.Load(item); 
        ProfileManager.Remove(item);
        if (index > -1) _profiles[index].Init();
        ProfileManager.SaveAs(actualName);

    }

    public void CheckActiveProfile()
    {
        if (_currentProfile > -1)
        {
            _applyButton.SetActive(true);
            return;
        }
        _applyButton.SetActive(false);
    }
    
    /// <summary>
    /// With no slot selected, the panel opens and stays open, because Escape closes it only when a
    /// slot is selected.
    /// </summary>
    public void CheckProfilCount() {
        if (_currentProfile == -1)
        {
            OpenPanel();
            CheckActiveProfile();
        }
    }

    public void OpenPanel()
    {
        UpdateProfile();
        _holderProfile.SetActive(true);
    }
    public void ClocePanel()
    {
        _holderProfile.SetActive(false);
    }

    private void Update()
    {
        if(Input.GetKey(KeyCode.Escape) && _currentProfile != -1 && _holderProfile.activeSelf) 
            ClocePanel();
    }
}
