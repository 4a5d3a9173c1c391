/*
 * Animates a reusable marker from a start point to a target. Fly or Jump activates it and starts
 * JumpAfterSeconds, which after a delay rises, jump-arcs onto the target while shrinking, then
 * deactivates and calls the callback. IsFlying stays true from the call until that last step.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FlyingObject : MonoBehaviour
{
    public bool IsFlying;
    public Image image;
    public Image backImage;
    public TMPro.TextMeshProUGUI text;
    private Sequence sequence;

    public void Fly(Vector3 startPosition, Transform finishPosition, System.Action onFlyingEnded, float seconds = 0f, float endScale = 0.8f)
    {
        gameObject.SetActive(true);
        IsFlying = true;
        transform.position = startPosition;
        // Stops a sequence left from an earlier flight so two tweens don't drive the transform at
        // once.
        if (sequence != null)
        {
            sequence.Kill();
            sequence = null;
        }

        StartCoroutine(JumpAfterSeconds(seconds, finishPosition, onFlyingEnded, endScale));
    }

    public void Jump(Vector3 startPosition, Transform finishPosition, System.Action onFlyingEnded, float seconds, float endScale = 0.3f)
    {
        gameObject.SetActive(true);
        IsFlying = true;
        transform.position = startPosition;
        StartCoroutine(JumpAfterSeconds(seconds, finishPosition, onFlyingEnded, endScale));
    }

    private IEnumerator JumpAfterSeconds(float seconds, Transform finishPosition, System.Action onFlyingEnded, float endScale)
    {
        // Restores the text to full opacity at once, since a previous flight leaves it faded to
        // 0.3.
        text.DOFade(1, 0);
        yield return new WaitForSeconds(seconds);
        var animator = GetComponent<Animator>();
        if (animator)
            animator.SetTrigger("Next");

        // The rise of 200 units lasts a random 0.5 to 1.5 seconds. After it the text fades to 0.3
        // over 1.5 s while a 2-second jump with power 5 and 3 bounces, snapped to whole units,
        // lands on the target. The target's position is read once here, so a moving target is not
        // followed.
        sequence = DOTween.Sequence()
            .Append(transform.DOMoveY(transform.position.y + 200, 0.5f + Random.Range(0f, 1f))
            .OnComplete(() => text.DOFade(0.3f, 1.5f)
            .SetEase(Ease.OutCubic)
            )
            .SetEase(Ease.OutCubic))
            .Append(transform.DOJump(finishPosition.position, 5, 3, 2, true)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                IsFlying = false;
                // Scale goes back to one so the next flight starts full size after the shrink
                // below.
                transform.localScale = Vector3.one;
                if (onFlyingEnded != null)
                    onFlyingEnded();
            })
            .SetEase(Ease.OutCubic));
        // The shrink starts 1 second after the rise begins and runs 1.2 seconds, so it overlaps
        // the end of the rise, if still running, and the start of the jump.
        yield return new WaitForSeconds(1f);
        transform.DOScale(endScale, 1.2f);
    }

    private IEnumerator FlyAfterSeconds(float seconds, Transform finishPosition, System.Action onFlyingEnded)
    {
        yield return new WaitForSeconds(seconds);
        transform.DOMove(finishPosition.position, 1.3f)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                IsFlying = false;
                transform.localScale = Vector3.one;
                if (onFlyingEnded != null)
                    onFlyingEnded();
            });
        transform.DOScale(0.3f, 1.2f);
    }
}
