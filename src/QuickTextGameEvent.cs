/*
 * Editor asset for a short text event, filled by two inspector buttons. The first reads a
 * localization string table and picks the keys that name this asset. The second turns
 * tab-separated number rows in input into AddValue results on the solution variants. Run them in
 * that order: the first clears and rebuilds the variant list, and the second needs that list
 * filled.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

[CreateAssetMenu]
public class QuickTextGameEvent : SerializedScriptableObject
{
    [SerializeField] [TextArea(10, 25)] private string input;

    [OdinSerialize, NonSerialized]
    public List<EventSolutionResolveVariant> SolutionResolveVariants = new List<EventSolutionResolveVariant>();   
    public string TitleKey;
    public string TextKey;
    public Sprite EventSprite;

    [SerializeField] private UnityEngine.Localization.Tables.StringTable stringTable;

    [Button("Get Text Keys From String Table Asset")]
    private void GetTextKeysFromStrings()
    {
        if (stringTable == null) return;
        TitleKey = String.Empty;
        TextKey = String.Empty;
        SolutionResolveVariants.Clear();

        List<string> Keys = new List<string>();
        stringTable.SharedData.Entries.ForEach(e => Keys.Add(e.Key));

        foreach (string key in Keys)
        {
            // A key like QuickEventText_Storm matches an asset named Storm. Only the second word
            // is compared, so an asset name containing an underscore never matches. Variants are
            // created in table entry order.
            var words = key.Split('_');
            if(words.Length > 1)
            {
                if(words[0] == "QuickEventTitle" && words[1] == name)
                {
                    TitleKey = key;
                }
                if (words[0] == "QuickEventText" && words[1] == name)
                {
                    TextKey = key;
                }

                if (words[0] == "QuickEventSolution" && words[1] == name)
                {
                    var solution = new EventSolutionResolveVariant();
                    solution.ResolveTextKey = key;
                    SolutionResolveVariants.Add(solution);
                }
            }
        }
    }

    [Button("Get Solution Variant Effects from String")]
    private void GetSolutionVariantsValuesFromInput()
    {
        List<string> lines = input.Split('\n').ToList();

        //values in input text - is a fraction estimations 
        //to each of Clan - in order to game fracton order in list
        //name of each must be found in game folder 
        List<GameValue> gameValues = new List<GameValue>{ 
            Resources.Load<GameValue>("GameValues/LevelValues/Score/ScoreElite"),
            Resources.Load<GameValue>("GameValues/LevelValues/Score/ScoreBusiness"),
            Resources.Load<GameValue>("GameValues/LevelValues/Score/ScoreGovernment"),
            Resources.Load<GameValue>("GameValues/LevelValues/Score/ScoreWorker")
        };

        // Each run replaces the result lists, so pressing the button again does not stack
        // duplicate entries.
        foreach (EventSolutionResolveVariant solutionVariant in SolutionResolveVariants)
        {
            solutionVariant.OnVariantSelected = new SimpleEvent();
        }

        /*
         * Пример входных данных:
         * MetaValue Элита	MetaValue Бизнес	MetaValue Гос	Metavalue Рабочий
         * -20	15	-5	-10
         * -10	20	15	-25
         * -15	-5	30	-10
         */

        for (int i = 0; i < lines.Count; i++)
        {
            // Line i feeds variant i and column j feeds gameValues[j]. A first line of -20, 15,
            // -5, -10 adds ScoreElite -20, ScoreBusiness 15, ScoreGovernment -5 and ScoreWorker
            // -10 to variant 0. A header row would fail int.Parse, so input must hold numbers
            // only.
            List<string> valuesToChange = lines[i].Split('\t').ToList();
            for (int j = 0; j < valuesToChange.Count; j++)
            {
                valuesToChange[j].Replace("\r","");
                // Empty cells and a lone \r add nothing; int.Parse accepts a number that ends in
                // \r as trailing white space.
                if (valuesToChange[j] != "" && valuesToChange[j] != "\r")
                {
                    AddValue addValue = new AddValue();
                    addValue.SetValues(gameValues[j], int.Parse(valuesToChange[j]));
                    SolutionResolveVariants[i].OnVariantSelected.AddEventResult(addValue);
                    Debug.Log($"Added event to {i/3} solution {i%3} variant {valuesToChange[j]}");
                }
            }
        }
    }
}
