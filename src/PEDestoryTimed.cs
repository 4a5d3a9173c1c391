/*
 * A MonoBehaviour whose Start and Update callbacks both have empty bodies.
 */
using UnityEngine;

public class PEDestoryTimed : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }
    private void Update()
    {
    }
}
