/*
 * Shows one profile slot. Init reads the currently loaded GameValues into its texts, so it must
 * run while that slot's profile is loaded. SetProfile only swaps the icon and re-renders the
 * cached numbers, and CreateButton shows zeros.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectProfileButton : MonoBehaviour
{
    [SerializeField] int _id;
    [SerializeField] private Image _icon;
    [SerializeField] private Sprite _selectedProfile;
    [SerializeField] private Sprite _profile;
    [SerializeField] private List<FractionText> _fractions = new List<FractionText>();
     
    public void Init()
    {
        _icon.sprite = _profile; 
        foreach(var f in _fractions)
        {
            f.SetValue();
        }
    }

    public void CreateButton()
    {
        _icon.sprite = _profile;
        foreach(var f in _fractions) 
            f.SetNull();
    }

    public void SetProfile(bool profile)
    {
        _icon.sprite = profile ? _selectedProfile : _profile;
        foreach (var f in _fractions)
            f.SetText();
    }
}
