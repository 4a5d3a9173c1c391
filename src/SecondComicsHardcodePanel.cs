/*
 * Plays a scripted two-stage comic with localized captions, then a credits animation, then starts
 * the end of the game. ShowComics hands ComicsRoutine to a PanelQueue, and the routine moves the
 * two animators forward between timed waits run by CancelableWaitForSeconds. Update reads input
 * only while IsActive is true. A click or Space sets skipReplica, which cuts only the current
 * wait. Escape sets skipComics, which hides the comic and cuts every later wait and the credits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using TMPro;

public class SecondComicsHardcodePanel : MonoBehaviour
{
    [SerializeField] private Animator animator1;
    [SerializeField] private Animator animator2;
    [SerializeField] private TextMeshProUGUI textBox;
    [SerializeField] private List<string> textKeys = new List<string>();
    [SerializeField] private Animation credits;

    /// <summary>
    /// Added in Start, so ShowComics must not be called before this object's Start has run.
    /// </summary>
    private PanelQueue panelQueue;

    public static SecondComicsHardcodePanel Instance;

    private bool skipReplica;
    private bool skipComics;

    public bool IsActive;

    void Update()
    {
        if (IsActive)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
            {
                skipReplica = true;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                skipComics = true;
                animator1.gameObject.SetActive(false);
                animator2.gameObject.SetActive(false);
                textBox.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    private void Start()
    {
        Instance = this;
        panelQueue = gameObject.AddComponent<PanelQueue>();
    }

    public void ShowComics()
    {
        // The routine starts only when the queue invokes this callback, with 1000 passed
        // alongside; FreeQueue at the end of the routine releases the queue.
        panelQueue.TryShow(() => StartCoroutine(ComicsRoutine()), 1000);
    }

    IEnumerator ComicsRoutine()
    {
        IsActive = true;
        GetComponent<Image>().enabled = true;
        yield return null;
        animator1.gameObject.SetActive(true);
        textBox.transform.parent.gameObject.SetActive(true);
        // textKeys needs at least five entries, indices 0 to 4, one per caption.
        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[0]);
        yield return CancelableWaitForSeconds(4);
        animator1.SetTrigger("Next");
        yield return CancelableWaitForSeconds(4);
        animator1.SetTrigger("Next");
        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[1]);
        yield return CancelableWaitForSeconds(8);
        animator1.gameObject.SetActive(false);
        animator2.gameObject.SetActive(true);
        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[2]);
        yield return CancelableWaitForSeconds(8);
        animator2.SetTrigger("Next");
        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[3]);
        yield return CancelableWaitForSeconds(8);
        animator2.SetTrigger("Next");
        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[4]);
        yield return CancelableWaitForSeconds(8);
        animator2.gameObject.SetActive(false);
        textBox.transform.parent.gameObject.SetActive(false);
        credits.gameObject.SetActive(true);
        // Both flags are cleared before the credits, so input from the comic does not end them
        // early; an Escape pressed during the credits sets skipComics again and breaks the polling
        // loop.
        skipReplica = false;
        skipComics = false;
        while (true)
        {
            if (!credits.isPlaying || skipComics)
                break;
            yield return new WaitForSeconds(0.1f);
        }
        panelQueue.FreeQueue();
        gameObject.SetActive(false);

        IsActive = false;

        new EndGame().Activate();
    }

    /// <summary>
    /// Counts down in 0.1 second steps, so 4 seconds takes about 40 checks. A set flag ends the
    /// wait at the next check; skipReplica is cleared, but skipComics stays set, so every following
    /// wait also ends at once.
    /// </summary>
    IEnumerator CancelableWaitForSeconds(float seconds)
    {
        while (seconds > 0)
        {
            if (skipReplica || skipComics)
            {
                skipReplica = false;
                break;
            }
            seconds -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
