/*
 * Describes one bonus as an asset that holds a title localization key, a sprite, and an event
 * fired when the bonus is activated.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

[CreateAssetMenu(fileName = "BonusAsset", menuName = "Technotopia/BonusAsset/BonusAsset")]
public class BonusAsset : SerializedScriptableObject
{
    public string BonusTitleKey;
    public Sprite BonusSprite;

    [System.NonSerialized, OdinSerialize]
    public SimpleEvent OnBonusActivated;

    public virtual void Activate()
    {
        // The event is skipped when none is set or when it reports null results.
        if (OnBonusActivated != null && OnBonusActivated.GetEventResults() != null)
            OnBonusActivated.Activate();
    }
}
