/*
 * Pulses a tutorial highlight frame while it is enabled: on enable it starts two endless tween
 * loops, one scaling the object and one tinting its Image, and on disable it kills both.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnimatedTutorialFrame : MonoBehaviour
{
    [SerializeField] 
    private Color Color1 = Color.white;
    [SerializeField] 
    private Color Color2 = Color.red;

    private Sequence sequenceColor;
    private Sequence sequenceSize;
    
    /// <summary>
    /// Both loops take 1.6 s per cycle (0.8 s out, 0.8 s back), so size and colour stay in step:
    /// scale 1 to 1.05 and back, colour to Color2 and back to Color1.
    /// </summary>
    private void OnEnable()
    {
        sequenceColor = DOTween.Sequence();
        sequenceSize = DOTween.Sequence();
        
        var image = GetComponent<Image>();
        
        sequenceSize.Append(transform.DOScale(1.05f, 0.8f))
            .Append(transform.DOScale(1f, 0.8f)).SetLoops(-1);
        
        sequenceColor.Append(image.DOColor(Color2, 0.8f))
            .Append(image.DOColor(Color1, 0.8f)).SetLoops(-1);
    }


    /// <summary>
    /// Killing here keeps repeated enable and disable cycles from stacking extra loops on the same
    /// transform and image.
    /// </summary>
    private void OnDisable()
    {
        sequenceSize.Kill();
        sequenceColor.Kill();
    }
}
