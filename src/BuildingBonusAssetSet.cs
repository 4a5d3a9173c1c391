/*
 * A bonus set that also references a linked set of upgradable building bonuses.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BuildingBonusAssetSet", menuName = "Technotopia/BonusAsset/BuildingBonusAssetSet")]
public class BuildingBonusAssetSet : BonusAssetSet
{
    public UpgradableBuildingBonusAssetSet BonusSet;
}
