/*
 * Shows the frame rate on a text label.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class FPSCouter : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _fpsCounterText;

    private float count;

    private IEnumerator Start()
    {
        GUI.depth = 2;
        while (true)
        {
            // The rate is 1 / unscaledDeltaTime of one frame, so a 20 ms frame reads 50. The label
            // is written after the 0.1 s wait, so it shows this earlier sample.
            count = 1 / Time.unscaledDeltaTime;
            yield return new WaitForSeconds(0.1f);

            _fpsCounterText.text = count.ToString();
        }
    }
}
