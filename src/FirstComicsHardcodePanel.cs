/*
 * Plays an eight-caption intro comic across three animated panels. Each localized caption stays
 * for up to eight seconds. Update reads input every frame: a click or Space cuts short only the
 * current caption wait, while Escape ends every remaining wait and hides the panels and the text
 * box. ComicsRoutine steps through the panels, moves each animator on with its "Next" trigger, and
 * waits through CancelableWaitForSeconds, which checks both skip flags every tenth of a second.
 * When the last caption ends, the routine deactivates its own GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Event = TutorialPartEvent;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.Localization.Settings;

public class FirstComicsHardcodePanel : MonoBehaviour
{
    /// <summary>
    /// Localization keys read by index 0 to 7 in ComicsRoutine, so the list needs at least eight
    /// entries or the indexing throws.
    /// </summary>
    [SerializeField] List<string> textKeys = new List<string>();
    [SerializeField] Animator animator1;
    [SerializeField] Animator animator2;
    [SerializeField] Animator animator3;
    [SerializeField] TextMeshProUGUI textBox;
    [SerializeField] GameObject borders;

    /// <summary>
    /// The wait that sees skipReplica clears it, so one click skips exactly one caption.
    /// </summary>
    bool skipReplica;
    /// <summary>
    /// skipComics is never cleared, so after Escape every later wait returns at once and the
    /// routine runs straight to its end.
    /// </summary>
    bool skipComics;

    void Update()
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
            animator3.gameObject.SetActive(false);
            // Hides the container that holds the text box, not just the text.
            textBox.transform.parent.gameObject.SetActive(false);

        }
    }

    public IEnumerator ComicsRoutine()
    {
        yield return null;

        animator1.gameObject.SetActive(true);
        animator2.gameObject.SetActive(true);
        animator3.gameObject.SetActive(true);
        borders.gameObject.SetActive(true);
        textBox.transform.parent.gameObject.SetActive(true);

        animator1.enabled = true;
        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[0]);
        yield return CancelableWaitForSeconds(8);
        animator1.SetTrigger("Next");

        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[1]);
        yield return CancelableWaitForSeconds(8);
        animator1.gameObject.SetActive(false);

        animator2.enabled = true;
        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[2]);
        yield return CancelableWaitForSeconds(8);
        animator2.SetTrigger("Next");

        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[3]);
        yield return CancelableWaitForSeconds(8);
        animator2.gameObject.SetActive(false);

        // The third panel carries four captions (keys 4 to 7), moved on by three Next triggers.
        animator3.enabled = true;
        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[4]);
        yield return CancelableWaitForSeconds(8);
        animator3.SetTrigger("Next");

        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[5]);
        yield return CancelableWaitForSeconds(8);
        animator3.SetTrigger("Next");

        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[6]);
        yield return CancelableWaitForSeconds(8);
        animator3.SetTrigger("Next");

        textBox.text = LocalizationSettings.StringDatabase.GetLocalizedString(textKeys[7]);
        yield return CancelableWaitForSeconds(8);

        // Deactivating the panel ends the comic; MainMenuHardcodeAnimationView yields on this
        // routine and continues only after this point.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts down in 0.1 s steps, so an 8 s wait is about 80 iterations of WaitForSeconds(0.1f).
    /// The flags are checked before each step, so a skip takes effect within a tenth of a second. A
    /// click made while no wait is running stays set and ends the next wait immediately.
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
