/*
 * Asset holding a text event's localization keys, sprite, chance string and solutions. Activating
 * it asks TextGameEventController to play this event.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[CreateAssetMenu]
public class TextGameEvent : SerializedScriptableObject, IEvent
{
    

    public void Activate()
    {
        TextGameEventController.Instance.PlayTextEvent(this);
    }


    /// <summary>
    /// Only Odin saves the solution list, since NonSerialized keeps Unity's serializer off it.
    /// </summary>
    [OdinSerialize] [NonSerialized]
    public List<TextGameEventSolution> TextGameEventSolutions = new List<TextGameEventSolution>();    
    public string TitleKey;
    public string TextKey;
    public string ChanceString;
    public Sprite EventSprite;
    public bool DontShowInMeta;
    [SerializeField] [TextArea(10, 25)] private string input;

    [SerializeField] private UnityEngine.Localization.Tables.StringTable stringTable;

}
