/*
 * On each enable, fills a TextMeshPro label from a localized string and replaces placeholders [0],
 * [1] and so on with the current values of the matching gameValues entries.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;

public class UIGameValueTextReplacer : MonoBehaviour
{
    public string keyString;
    public List<GameValue> gameValues = new List<GameValue>();

    private TextMeshProUGUI text;
    private void OnEnable()
    {
        if (text == null)
        {
            text = GetComponent<TextMeshProUGUI>();
        }
        ReplaceTextWithValues();
    }
    void ReplaceTextWithValues()
    {
        text.text = LocalizationSettings.StringDatabase.GetLocalizedString(keyString);

        for (int i = 0; i < gameValues.Count; i++)
        {
            // For example, "Cost [0]" with gameValues[0] at 5 becomes "Cost 5".
            text.text = text.text.Replace($"[{i}]", gameValues[i].Get().ToString());
        }
    }

}
