/*
 * An asset holding an editable list of bonuses, which Get returns as-is for callers to enumerate.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BonusAssetSet", menuName = "Technotopia/BonusAsset/BonusAssetSet")]
public class BonusAssetSet : ScriptableObject
{
    [SerializeField] private List<BonusAsset> value = new List<BonusAsset>();

    public IEnumerable<BonusAsset> Get()
    {
        return value;
    }
}
