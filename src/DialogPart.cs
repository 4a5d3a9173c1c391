/*
 * Builds a dialog part from a string table: GetTexts scans every key, keeps those whose second
 * underscore-separated part equals this asset's name, and sorts them into spoken lines or answer
 * choices.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.Tables;

[CreateAssetMenu]
public class DialogPart : SerializedScriptableObject
{
    public List<string> SpeakersKeys = new List<string>();
    public List<string> TextKeys = new List<string>();
    /// <summary>
    /// These fields are stored by Odin's serializer rather than Unity's.
    /// </summary>
    [System.NonSerialized] [OdinSerialize] public List<DialogChoise> DialogChoises = new List<DialogChoise>();

    [System.NonSerialized] [OdinSerialize] public DialogChoise OnDialogEnded = new DialogChoise();
    public Sprite eventSprite;

    [SerializeField] private StringTable stringTable;

    public void GetTexts()
    {
        if (stringTable == null)
            return;

        SpeakersKeys.Clear();
        TextKeys.Clear();
        DialogChoises.Clear();
        List<string> keys = new List<string>();
        // Keys are processed in the table's shared entry order, which becomes the line and answer
        // order.
        stringTable.SharedData.Entries.ForEach((e) => keys.Add(e.Key));

        foreach(string key in keys)
        {
            string[] keySplitted = key.Split('_');

            if (keySplitted.Length < 3)
                continue;

            if (keySplitted[0] == "Dialog")
            {
                if (keySplitted[1] != name)
                    continue;

                SpeakersKeys.Add(keySplitted[2]);
                TextKeys.Add(key);
            }

            if (keySplitted[0] == "DialogChoise")
            {
                if (keySplitted[1] != name)
                    continue;

                DialogChoise choise = new DialogChoise();
                choise.TextKey = key;
                DialogChoises.Add(choise);
            }

            // Once any answer exists, OnDialogEnded is nulled, so DialogPanel shows the answers
            // instead.
            if (DialogChoises.Count > 0)
                OnDialogEnded = null;
        }
    }
}
