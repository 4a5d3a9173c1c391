/*
 * Shows and hides a tutorial hint with one-second fades. The hint closes on a pointer press or
 * after selfDestructTime seconds, then raises OnAfterHintClosed and deactivates its object.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class TutorialHint : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private Image hintImage;
    [SerializeField] private float selfDestructTime = 30f;
    [SerializeField] private bool IsActiveOnStart;

    [SerializeField] private UnityEvent OnAfterHintClosed = new UnityEvent();

    private bool IsHintActive;

    private void Awake()
    {
        // A hint marked to start active is made fully opaque and shown at once; otherwise its
        // image starts transparent.
        if (IsActiveOnStart)
        {
            hintImage.color = new Color(1, 1, 1, 1);
            ShowHint();
        }
        else
        {
            hintImage.color = new Color(1, 1, 1, 0);
        }
    }

    private void Start()
    {
    }

    public void ShowHint()
    {
        // The true argument includes texts on inactive objects, since the hint object may still be
        // inactive until the next line.
        GetComponentsInChildren<TextMeshProUGUI>(true)
            .ToList()
            .ForEach((t) => t.DOFade(1, 1));
        gameObject.SetActive(true);
        hintImage.DOFade(1, 1).OnComplete(() => IsHintActive = true);
        // Set at once rather than only when the fade completes, so a press during the fade-in
        // already closes the hint.
        IsHintActive = true;
        StartCoroutine(SelfDestructRoutine());
    }

    public void HideHint()
    {
        GetComponentsInChildren<TextMeshProUGUI>()
            .ToList()
            .ForEach((t) => t.DOFade(0, 1));
        hintImage.DOFade(0, 1).OnComplete(() =>
        {
            OnAfterHintClosed.Invoke();
            gameObject.SetActive(false);
        });
        IsHintActive = false;
        // Stops the pending self-destruct coroutine so it cannot call HideHint a second time.
        StopAllCoroutines();
    }

    private IEnumerator SelfDestructRoutine()
    {
        yield return new WaitForSeconds(selfDestructTime);
        HideHint();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (IsHintActive)
        {
            HideHint();
        }
    }
}
