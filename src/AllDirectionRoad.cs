/*
 * Marks the AllDirectionRoad prefab; BuildingAnimator tells the prefab by this name.
 */
using UnityEngine;

public class AllDirectionRoad : MonoBehaviour
{
}
