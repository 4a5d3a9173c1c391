/*
 * A MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class NewsArchivePanel : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
