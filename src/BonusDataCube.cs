/*
 * Marks the BonusDataCube prefab; BuildingAnimator tells the prefab by this name.
 */
using UnityEngine;

public class BonusDataCube : MonoBehaviour
{
}
