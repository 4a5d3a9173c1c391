/*
 * A news asset with a chance expression that defaults to "1" and a list of effects serialized by
 * Odin; ActivateEffects calls Activate on each effect in list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.Serialization;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "NewsItem", menuName = "Technotopia/News/NewsItem", order = 1)]
public class NewsItem : SerializedScriptableObject
{
    public string ChanceString = "1";
    [OdinSerialize, NonSerialized] public List<EventResult> NewsEffects = new List<EventResult>();

    public void ActivateEffects()
    {
        NewsEffects.ForEach(e => e.Activate());
    }
}
