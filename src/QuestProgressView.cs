/*
 * Shows quest progress for four fixed groups: taskLineToShow[0] through [3], paired with the BUS,
 * ELITE, GOV and WORK image and text lists. Awake hides every image and text. The routine then
 * preloads lines whose task index exceeds 100 and slides the content in. For each group it reveals
 * one image and one typed-out localized task text per index, up to the value
 * TaskManager.TaskIndexGet returns, keeping a rolling window of recent texts visible. After all
 * four groups it holds, slides the content away and deactivates itself. A click sets isSkip, which
 * is read only by CancelableWaitForSeconds; the flag and Time.timeScale are reset after each
 * stage.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class QuestProgressView : MonoBehaviour
{
    [SerializeField]
    private Transform contentTransform;
    [SerializeField]
    private List<TaskLine> taskLineToShow;
    [SerializeField]
    private List<Image> taskImagesBUS;
    [SerializeField]
    private List<TextMeshProUGUI> textsBUS;
    [SerializeField]
    private List<Image> taskImagesELITE;
    [SerializeField]
    private List<TextMeshProUGUI> textsELITE;
    [SerializeField]
    private List<Image> taskImagesGOV;
    [SerializeField]
    private List<TextMeshProUGUI> textsGOV;
    [SerializeField]
    private List<Image> taskImagesWORK;
    [SerializeField]
    private List<TextMeshProUGUI> textsWORK;

    /// <summary>
    /// Set by any click. Because it is cleared after every stage, a click during the group reveals
    /// is lost, and only clicks during the final waits shorten them.
    /// </summary>
    private bool isSkip;

    //Clear UI
    private void Awake()
    {
        taskImagesBUS.ForEach(image => image.gameObject.SetActive(false));
        textsBUS.ForEach(text => text.gameObject.SetActive(false));
        taskImagesELITE.ForEach(image => image.gameObject.SetActive(false));
        textsELITE.ForEach(text => text.gameObject.SetActive(false));
        taskImagesGOV.ForEach(image => image.gameObject.SetActive(false));
        textsGOV.ForEach(text => text.gameObject.SetActive(false));
        taskImagesWORK.ForEach(image => image.gameObject.SetActive(false));
        textsWORK.ForEach(text => text.gameObject.SetActive(false));
    }

    //Update to trigger skip
    private void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            isSkip = true;
        }
    }

    public IEnumerator QuestProgressViewRoutine()
    {
        int completedTaskCounter = 0;
        // A task index of 20 or more sets the counter to -1, so the reveal loop below runs zero
        // times. Otherwise the loop reveals entries 0 to index-1; for example, index 5 reveals
        // tasks 0 through 4.
        if(TaskManager.TaskIndexGet(taskLineToShow[0]) >= 20)
        {
            completedTaskCounter = -1;
        }
        else
        {
            completedTaskCounter = TaskManager.TaskIndexGet(taskLineToShow[0]);
        }
        // Fully completed lines are filled in instantly before anything slides in.
        PreloadCompletedLines();
        // The content slides in only inside this branch, so when the first line's index is 0 the
        // panel is not moved here.
        if(TaskManager.TaskIndexGet(taskLineToShow[0]) != 0)
        {
            contentTransform.DOLocalMoveY(0f, 1f);
            yield return new WaitForSeconds(0.5f);
            for(int i = 0; i < completedTaskCounter; ++i)
            {
                // Starts at zero scale so the image pops up to full size.
                taskImagesBUS[i].transform.localScale = Vector3.zero;
                taskImagesBUS[i].gameObject.SetActive(true);
                taskImagesBUS[i].transform.DOScale(1f, 0.4f);

                // When there are more entries than text objects, the first text is cloned under
                // the same parent. The clone copies that text's current state, which the window
                // step below may already have faded and flattened. For that reason only clones are
                // tweened back to full alpha and scale.
                if(textsBUS.Count <= i)
                {
                    textsBUS.Add(Instantiate(textsBUS[0], textsBUS[0].transform.parent));
                    textsBUS[i].DOFade(1f, 0.3f);
                    textsBUS[i].DOScale(1f, 0.3f);
                }
                // Emptied so that DOText types the localized string in from nothing.
                textsBUS[i].text = "";
                textsBUS[i].gameObject.SetActive(true);
                textsBUS[i].DOText(LocalizationSettings.StringDatabase.GetLocalizedString(taskLineToShow[0].GetTask(i).GetTextKey()), 0.4f);

                // From the fourth entry on, the text three places back fades out, collapses on Y
                // and is then deactivated. This leaves the newest three fully shown. Example: at
                // i=5, textsBUS[2] is hidden.
                if(i >= 3)
                {
                    var currentText = textsBUS[i - 3];
                    currentText.DOFade(0f, 0.3f);
                    currentText.transform.DOScaleY(0f, 0.3f).OnComplete(() => currentText.gameObject.SetActive(false));
                }
                // The next entry starts after 0.3 seconds while the 0.4-second tweens are still
                // running, so the reveals overlap.
                yield return new WaitForSeconds(0.3f);
            }
            yield return new WaitForSeconds(1f);
        }
        // Undoes any speed-up that clicks caused during this group before the next group starts.
        Time.timeScale = 1f;
        isSkip = false;

        // The same reveal as the first group, applied to taskLineToShow[1] and the ELITE lists,
        // but without the slide-in.
        if(TaskManager.TaskIndexGet(taskLineToShow[1]) >= 20)
        {
            completedTaskCounter = -1;
        }
        else
        {
            completedTaskCounter = TaskManager.TaskIndexGet(taskLineToShow[1]);
        }
        if(TaskManager.TaskIndexGet(taskLineToShow[1]) != 0)
        {
            for(int i = 0; i < completedTaskCounter; ++i)
            {
                taskImagesELITE[i].transform.localScale = Vector3.zero;
                taskImagesELITE[i].gameObject.SetActive(true);
                taskImagesELITE[i].transform.DOScale(1f, 0.4f);

                if(textsELITE.Count <= i)
                {
                    textsELITE.Add(Instantiate(textsELITE[0], textsELITE[0].transform.parent));
                    textsELITE[i].DOFade(1f, 0.3f);
                    textsELITE[i].DOScale(1f, 0.3f);
                }
                textsELITE[i].text = "";
                textsELITE[i].gameObject.SetActive(true);
                textsELITE[i].DOText(LocalizationSettings.StringDatabase.GetLocalizedString(taskLineToShow[1].GetTask(i).GetTextKey()), 0.4f);

                if(i >= 3)
                {
                    var currentText = textsELITE[i - 3];
                    currentText.DOFade(0f, 0.3f);
                    currentText.transform.DOScaleY(0f, 0.3f).OnComplete(() => currentText.gameObject.SetActive(false));
                }
                yield return new WaitForSeconds(0.3f);
            }
            yield return new WaitForSeconds(1f);
        }
        Time.timeScale = 1f;
        isSkip = false;

        // The same reveal for taskLineToShow[2] and the GOV lists.
        if(TaskManager.TaskIndexGet(taskLineToShow[2]) >= 20)
        {
            completedTaskCounter = -1;
        }
        else
        {
            completedTaskCounter = TaskManager.TaskIndexGet(taskLineToShow[2]);
        }
        if(TaskManager.TaskIndexGet(taskLineToShow[2]) != 0)
        {
            for(int i = 0; i < completedTaskCounter; ++i)
            {
                taskImagesGOV[i].transform.localScale = Vector3.zero;
                taskImagesGOV[i].gameObject.SetActive(true);
                taskImagesGOV[i].transform.DOScale(1f, 0.4f);

                if(textsGOV.Count <= i)
                {
                    textsGOV.Add(Instantiate(textsGOV[0], textsGOV[0].transform.parent));
                    textsGOV[i].DOFade(1f, 0.3f);
                    textsGOV[i].DOScale(1f, 0.3f);
                }
                textsGOV[i].text = "";
                textsGOV[i].gameObject.SetActive(true);
                textsGOV[i].DOText(LocalizationSettings.StringDatabase.GetLocalizedString(taskLineToShow[2].GetTask(i).GetTextKey()), 0.4f);

                if(i >= 3)
                {
                    var currentText = textsGOV[i - 3];
                    currentText.DOFade(0f, 0.3f);
                    currentText.transform.DOScaleY(0f, 0.3f).OnComplete(() => currentText.gameObject.SetActive(false));
                }
                yield return new WaitForSeconds(0.3f);
            }
            yield return new WaitForSeconds(1f);
        }
        Time.timeScale = 1f;
        isSkip = false;

        // The same reveal for taskLineToShow[3] and the WORK lists.
        if(TaskManager.TaskIndexGet(taskLineToShow[3]) >= 20)
        {
            completedTaskCounter = -1;
        }
        else
        {
            completedTaskCounter = TaskManager.TaskIndexGet(taskLineToShow[3]);
        }
        if(TaskManager.TaskIndexGet(taskLineToShow[3]) != 0)
        {
            for(int i = 0; i < completedTaskCounter; ++i)
            {
                taskImagesWORK[i].transform.localScale = Vector3.zero;
                taskImagesWORK[i].gameObject.SetActive(true);
                taskImagesWORK[i].transform.DOScale(1f, 0.4f);

                if(textsWORK.Count <= i)
                {
                    textsWORK.Add(Instantiate(textsWORK[0], textsWORK[0].transform.parent));
                    textsWORK[i].DOFade(1f, 0.3f);
                    textsWORK[i].DOScale(1f, 0.3f);
                }
                textsWORK[i].text = "";
                textsWORK[i].gameObject.SetActive(true);
                textsWORK[i].DOText(LocalizationSettings.StringDatabase.GetLocalizedString(taskLineToShow[3].GetTask(i).GetTextKey()), 0.4f);

                if(i >= 3)
                {
                    var currentText = textsWORK[i - 3];
                    currentText.DOFade(0f, 0.3f);
                    currentText.transform.DOScaleY(0f, 0.3f).OnComplete(() => currentText.gameObject.SetActive(false));
                }
                yield return new WaitForSeconds(0.3f);
            }
            yield return new WaitForSeconds(1f);
        }
        Time.timeScale = 1f;
        isSkip = false;

        // A hold of up to 6 seconds that a click can cut short.
        yield return CancelableWaitForSeconds(6f);
        Time.timeScale = 1f;
        isSkip = false;
        // Moves along world Y, unlike the local move used for the slide-in.
        contentTransform.DOMoveY(-2000f, 1f);
        yield return CancelableWaitForSeconds(2f);
        Time.timeScale = 1f;
        isSkip = false;
        gameObject.SetActive(false);
    }

    //Preload image and text for completed lines
    private void PreloadCompletedLines()
    {
        // For any line whose index is above 100, every image in that group is shown at full scale
        // at once. The first four texts then receive the last four tasks of the line, numbered by
        // image count. Example: with 10 images, tasks 6 through 9 go into texts 0 through 3. Each
        // group needs at least four images for these indices to be valid.
        int last = 0;
        if(TaskManager.TaskIndexGet(taskLineToShow[0]) > 100)
        {
            last = taskImagesBUS.Count;
            taskImagesBUS.ForEach(image =>
            {   
                image.gameObject.SetActive(true);
                image.transform.DOScale(1f, 0);
            });
            for(int i = last - 4; i < last; ++i)
            {
                // i - (last - 4) maps the task indices last-4 to last-1 onto text slots 0 to 3.
                if(textsBUS.Count <= i - (last - 4))
                {
                    textsBUS.Add(Instantiate(textsBUS[0], textsBUS[0].transform.parent));
                    textsBUS[i - (last - 4)].DOFade(1f, 0);
                    textsBUS[i - (last - 4)].DOScale(1f, 0);
                }
                textsBUS[i - (last - 4)].text = "";
                textsBUS[i - (last - 4)].gameObject.SetActive(true);
                // The text is set directly, without the typing effect used in the reveal loop.
                textsBUS[i - (last - 4)].text = LocalizationSettings.StringDatabase.GetLocalizedString(taskLineToShow[0].GetTask(i).GetTextKey());
            }
        }
        if(TaskManager.TaskIndexGet(taskLineToShow[1]) > 100)
        {
            last = taskImagesELITE.Count;
            taskImagesELITE.ForEach(image =>
            {   
                image.gameObject.SetActive(true);
                image.transform.DOScale(1f, 0);
            });
            for(int i = last - 4; i < last; ++i)
            {
                if(textsELITE.Count <= i - (last - 4))
                {
                    textsELITE.Add(Instantiate(textsELITE[0], textsELITE[0].transform.parent));
                    textsELITE[i - (last - 4)].DOFade(1f, 0);
                    textsELITE[i - (last - 4)].DOScale(1f, 0);
                }
                textsELITE[i - (last - 4)].text = "";
                textsELITE[i - (last - 4)].gameObject.SetActive(true);
                textsELITE[i - (last - 4)].text = LocalizationSettings.StringDatabase.GetLocalizedString(taskLineToShow[1].GetTask(i).GetTextKey());
            }
        }
        if(TaskManager.TaskIndexGet(taskLineToShow[2]) > 100)
        {
            last = taskImagesGOV.Count;
            taskImagesGOV.ForEach(image =>
            {   
                image.gameObject.SetActive(true);
                image.transform.DOScale(1f, 0);
            });
            for(int i = last - 4; i < last; ++i)
            {
                if(textsGOV.Count <= i - (last - 4))
                {
                    textsGOV.Add(Instantiate(textsGOV[0], textsGOV[0].transform.parent));
                    textsGOV[i - (last - 4)].DOFade(1f, 0);
                    textsGOV[i - (last - 4)].DOScale(1f, 0);
                }
                textsGOV[i - (last - 4)].text = "";
                textsGOV[i - (last - 4)].gameObject.SetActive(true);
                textsGOV[i - (last - 4)].text = LocalizationSettings.StringDatabase.GetLocalizedString(taskLineToShow[2].GetTask(i).GetTextKey());
            }
        }
        if(TaskManager.TaskIndexGet(taskLineToShow[3]) > 100)
        {
            last = taskImagesWORK.Count;
            taskImagesWORK.ForEach(image =>
            {   
                image.gameObject.SetActive(true);
                image.transform.DOScale(1f, 0);
            });
            for(int i = last - 4; i < last; ++i)
            {
                if(textsWORK.Count <= i - (last - 4))
                {
                    textsWORK.Add(Instantiate(textsWORK[0], textsWORK[0].transform.parent));
                    textsWORK[i - (last - 4)].DOFade(1f, 0);
                    textsWORK[i - (last - 4)].DOScale(1f, 0);
                }
                textsWORK[i - (last - 4)].text = "";
                textsWORK[i - (last - 4)].gameObject.SetActive(true);
                textsWORK[i - (last - 4)].text = LocalizationSettings.StringDatabase.GetLocalizedString(taskLineToShow[3].GetTask(i).GetTextKey());
            }
        }
    }


    /// <summary>
    /// Counts down in steps of 0.1 scaled seconds and checks isSkip before each step, so a skip
    /// ends the wait within one step. A 6-second wait takes about 60 steps; float rounding can add
    /// one.
    /// </summary>
    private IEnumerator CancelableWaitForSeconds(float seconds)
    {
        while(seconds > 0)
        {
            if(isSkip) break;
            seconds -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
