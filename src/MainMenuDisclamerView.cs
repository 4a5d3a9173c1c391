/*
 * Keeps the disclaimer visible on its first enable per run; every later enable hides it.
 */
using UnityEngine;

public class MainMenuDisclamerView : MonoBehaviour
{
    private static bool isFirstTime = true;

    private void OnEnable()
    {
        if(isFirstTime)
        {
            isFirstTime = false;
            return;
        }
        gameObject.SetActive(false);
    }
}
