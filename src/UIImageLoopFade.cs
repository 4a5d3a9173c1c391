/*
 * Pulses the attached Image's alpha from full to zero and back, half a second each way, looping
 * endlessly while the object is enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIImageLoopFade : MonoBehaviour
{
    private Sequence sequence;
    private Image image;
    
    private void OnEnable()
    {
        // Built only on the first enable; later enables restart the same sequence from the
        // beginning instead of creating another one.
        if (sequence == null)
        {
            sequence = DOTween.Sequence();
            image = GetComponent<Image>();

            sequence
                .Append(image.DOFade(0f, 0.5f))
                .Append(image.DOFade(1, 0.5f))
                .SetLoops(-1)
                .Play();
        }
        else
        {
            sequence.Restart();
        }
    }

    private void OnDisable()
    {
        sequence.Pause();
    }

    private void OnDestroy()
    {
        sequence?.Kill();
    }
}
