/*
 * Plays the end-of-run results screen as one coroutine. It first waits for an optional dialog to
 * end. Unless the previous scene was "TutorialScene", it then runs the quest progress view and the
 * last-run events view in turn. Next it counts each meta score up by its collected game value
 * while a fill circle animates, and spawns a bonus entry for each threshold reached. The first
 * click raises Time.timeScale to 3, and a later click sets a skip flag that makes the counters
 * jump to their final values. texts, metaScores, gameValuesToCollect and fillCircles are read by
 * the same index, so the other three must be at least as long as texts.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MetaProgressionUI : MonoBehaviour
{
    [SerializeField]
    private Transform FractionLeadersRoot;
    [SerializeField]
    private List<Image> fillCircles;
    [SerializeField]
    private List<TextMeshProUGUI> texts;
    [SerializeField]
    private Transform buttonTransform;
    
    [SerializeField]
    private List<GameValue> gameValuesToCollect;
    [SerializeField]
    private List<GameValue> metaScores;
    [SerializeField]
    private List<float> animationValues;
    [SerializeField]
    private List<MetaProgressionBonusAsset> metaProgressionBonusAssets;
    [SerializeField]
    private Transform bonusRootTransform;
    [SerializeField]
    private BonusUI bonusPrefab;
    [SerializeField]
    private MetaDialogHolder metaDialogHolder;
    
    [SerializeField]
    private QuestProgressView progressView;
    [SerializeField]
    private LastRunEventsView lastRunEvents;

    /// <summary>
    /// Blocks the click speed-up while a dialog runs, and holds the routine in its polling loop
    /// until the dialog-ended listener clears it.
    /// </summary>
    private bool dialogPause;
    /// <summary>
    /// Set only by a click made while timeScale is already above 2, so in practice by the second
    /// click; nothing in this class clears it.
    /// </summary>
    private bool skip;

    private void Start()
    {
        EndGameAnimation();
        BuildingProgresSaver.Reset();
    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0) && !dialogPause)
        {
            // The first click only speeds things up; a click after that also requests a skip.
            if(Time.timeScale > 2f)
            {
                skip = true;
            }
            Time.timeScale = 3f;
        }
    }

    private void OnDestroy()
    {
        // Restores normal speed so the raised timeScale does not outlive this screen.
        Time.timeScale = 1f;
    }
    
    public void EndGameAnimation()
    {
        StartCoroutine(EndGameAnimationRoutine());
    }

    private IEnumerator EndGameAnimationRoutine()
    {
        //play dialog, when dialog end continue
        dialogPause = false;

        if(metaDialogHolder.dialog != null)
        {
            dialogPause = true;
            DialogController.Instance.StartDialog(metaDialogHolder.dialog);
            // The loop below polls this flag once per scaled second, so the sequence may resume up
            // to a second after the dialog ends.
            DialogController.Instance.OnCurrentDialogEnded.AddListener(() => dialogPause = false);
            // Cleared so that a later call of EndGameAnimation does not play the same dialog
            // again.
            metaDialogHolder.dialog = null;
        }
        while(dialogPause)
        {
            yield return new WaitForSeconds(1f);
        }

        if(ProgressManager.PreviousSceneName != "TutorialScene")
        {
            // Each stage starts at normal speed, so a speed-up from clicks in one view does not
            // carry into the next.
            Time.timeScale = 1f;
            yield return progressView.QuestProgressViewRoutine();

            Time.timeScale = 1f;
            yield return lastRunEvents.LastRunEventsViewRoutine();

            Time.timeScale = 1f;
            for(int i = 0; i < texts.Count; ++i)
            {
                // The old totals are shown before the panel slides in and counting starts.
                texts[i].text = metaScores[i].ToString();
            }
            FractionLeadersRoot.DOLocalMoveY(250f, 1f);
            yield return new WaitForSeconds(1f);
            for(int i = 0; i < texts.Count; ++i)
            {
                // The counter's arguments are read here, before StartFillAmountProgress writes the
                // new total into metaScores[i] and zeroes gameValuesToCollect[i]. Swapping the two
                // calls would count from the new total to itself.
                StartCoroutine(CountUpNumbers(metaScores[i].Get(), gameValuesToCollect[i].Get() + metaScores[i].Get(), texts[i]));
                StartFillAmountProgress(i);
                yield return new WaitForSeconds(0.6f);
            }
            yield return new WaitForSeconds(1.5f);

            yield return ShowBonuses();
        }
        progressView.gameObject.SetActive(false);
        lastRunEvents.gameObject.SetActive(false);
        buttonTransform.DOLocalMoveY(100f, 1f);
        Time.timeScale = 1f;
    }
    
    private IEnumerator ShowBonuses()
    {
        foreach(var b in metaProgressionBonusAssets)
        {
            // A bonus appears only if it is not yet activated and its checked value is strictly
            // above ScoreToOpen. Activate is called right after it is shown.
            if(!b.IsActivated && b.ScoreToOpen < b.ValueToCheck.Get())
            {
                BonusUI bonus = Instantiate(bonusPrefab, bonusRootTransform);
                bonus.ShowBonus(b);
                b.Activate();
                yield return new WaitForSeconds(0.3f);
            }
        }
        yield return null;
    }

    private void StartFillAmountProgress(int index)
    {
        // animationValues is walked as ascending thresholds. Each threshold crossed appends a fill
        // to full followed by an instant reset. The threshold that ends the walk appends a partial
        // fill. Example: thresholds [10,20,30], start 15, end 25. 10 is skipped, 20 appends full
        // then empty, and 30 appends (25-20)/(30-20)=0.5.
        float startValue = metaScores[index].Get();
        float endValue = startValue + gameValuesToCollect[index].Get();

        var seq = DOTween.Sequence();
        seq.SetAutoKill();
        for(int i = 0; i < animationValues.Count; ++i)
        {
            if(animationValues[i] < startValue)
            {
                continue;
            }
            if(animationValues[i] >= endValue)
            {
                // When the very first threshold is already at or past the end value, there is no
                // previous threshold to measure from, so nothing is appended.
                if(i == 0)
                {
                    break;
                }
                seq.Append(fillCircles[index].DOFillAmount((endValue - animationValues[i - 1]) / (animationValues[i] - animationValues[i - 1]), 0.5f));
                break;
            }
            seq.Append(fillCircles[index].DOFillAmount(1f, 0.5f));
            seq.Append(fillCircles[index].DOFillAmount(0f, 0f));
        }
        // The stored values are updated at once, before the tween plays, so they do not depend on
        // the animation finishing.
        metaScores[index].Set(endValue);
        gameValuesToCollect[index].Set(0f);
        seq.Play();
    }

    private IEnumerator CountUpNumbers(float startValue, float endValue, TextMeshProUGUI text)
    {
        // Waits one frame, then shows each whole number from startValue+1 upward, one per 0.005
        // scaled seconds. Example: 12 to 15 shows 13, 14, 15.
        yield return null;
        for(int i = (int) startValue; i < endValue; ++i)
        {
            if(skip)
            {
                // On skip, the final value is written as a float string and counting stops.
                text.text = endValue.ToString();
                break;
            }
            text.text = (i + 1).ToString();
            yield return new WaitForSeconds(0.005f);
        }
    }
}
