/*
 * Shows a tutorial message with localized text and an image, optionally after a delay. ShowMessage
 * sets the content at once and starts a coroutine on the parent's component that activates this
 * object after the delay. HideMessage stops that pending coroutine and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class TutorialView : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI text;
    [SerializeField] UnityEngine.UI.Image image;

    private System.Action onClick;
    private Coroutine enableAfter;

    void Awake()
    {
    }
    public void HideMessage()
    {
        if (enableAfter != null)
        {
            transform.parent.GetComponent<MonoBehaviour>().StopCoroutine(enableAfter);
        }
        gameObject.SetActive(false);
    }

    public void ShowMessage(string textKey = null, Sprite sprite = null, float wateTime = 0)
    {
        // The coroutine runs on the parent's component because a coroutine cannot be started on
        // this object while it is inactive.
        enableAfter = transform.parent.GetComponent<MonoBehaviour>().StartCoroutine(EnableAfter(wateTime));
        text.text = textKey == null ? "" : LocalizationSettings.StringDatabase.GetLocalizedString(textKey);
        image.sprite = sprite;
    }

    IEnumerator EnableAfter(float wateTime)
    {
        // With a delay of zero or less, the object is activated in the same frame the coroutine
        // starts.
        if (wateTime > 0)
        {
            yield return new WaitForSeconds(wateTime);
        }
        gameObject.SetActive(true);
    }
}
