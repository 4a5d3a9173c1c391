/*
 * Marks the LightFrame prefab; BuildingAnimator tells the prefab by this name.
 */
using UnityEngine;

public class LightFrame : MonoBehaviour
{
}
