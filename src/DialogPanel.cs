/*
 * Runs one dialog at a time: StartDialog gathers the speakers, slides the panel in and then calls
 * NextReplica, which types each localized line with a tween and greys every portrait except the
 * current speaker's. Clicks and Space also call NextReplica. If a line is still typing, the press
 * finishes it, and only the next press moves on. After the last line the panel either shows
 * localized answer buttons or fires the end action, then slides out. isDialogActive, replicaIndex
 * and currentTextTween carry this state between calls.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class DialogPanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI replicaText;
    [SerializeField] private List<TextMeshProUGUI> choiseButtons;
    [SerializeField] private List<Image> speakerImages;
    [SerializeField] private List<AudioClip> textTypingClips;

    [SerializeField] private AudioSource audioSource;

    private int replicaIndex;
    private DialogPart currentDialogPart;

    /// <summary>
    /// Non-null only while a line is typing; the OnComplete callback clears it.
    /// </summary>
    private Tween currentTextTween;
    private List<Speaker> currentSpeakers = new List<Speaker>();

    /// <summary>
    /// Turns false once the last line has passed, which stops input and lets CloseDialogIfInactive
    /// hide the panel.
    /// </summary>
    private bool isDialogActive;

    private int audioLack;

    private void Update()
    {
        if (isDialogActive && replicaIndex >= 0)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
            {
                NextReplica();
            }
        }
    }

    public void StartDialog(DialogPart dialogPart)
    {
        if (isDialogActive || dialogPart == null)
            return;

        isDialogActive = true;
        currentDialogPart = dialogPart;
        replicaText.text = "";
        choiseButtons.ForEach((b) => { b.gameObject.SetActive(false); });
        GetCurrentSpeakers(dialogPart);

        UnityEvent callback = new UnityEvent();
        replicaIndex = -1;
        callback.AddListener(NextReplica);
        AnimatedSetActive(true, callback);
    }

    /// <summary>
    /// Each key must match exactly one Speaker name in DialogController.Instance.Speakers, since
    /// Single throws on none or several; empty keys are skipped and repeats are kept once, in order
    /// of first appearance.
    /// </summary>
    private void GetCurrentSpeakers(DialogPart dialogPart)
    {
        currentSpeakers.Clear();

        foreach (string speaker in dialogPart.SpeakersKeys)
        {
            if (speaker == string.Empty)
                continue;

            Speaker s = DialogController.Instance.Speakers.Single(s => s.name == speaker);

            if (!currentSpeakers.Contains(s))
            {
                currentSpeakers.Add(s);
            }
        }

        RefreshSpeakers();
    }

    private void RefreshSpeakers()
    {
        speakerImages.ForEach((image) => { 
            image.gameObject.SetActive(false);
        });

        // speakerImages needs at least as many entries as there are distinct speakers.
        for(int i = 0; i < currentSpeakers.Count; i ++)
        {
            speakerImages[i].gameObject.SetActive(true);
            speakerImages[i].sprite = currentSpeakers[i].Sprite;
            speakerImages[i].color = Color.white;
        }
    }

    public void NextReplica()
    {
        if (!isDialogActive)
            return;

        // A press during typing only completes the tween so the full line shows; the next press
        // advances.
        if(currentTextTween != null)
        {
            currentTextTween.Complete(true);
            return;
        }

        replicaIndex++;
        if (replicaIndex >= currentDialogPart.TextKeys.Count)
        {
            isDialogActive = false;
            // Answers take precedence over OnDialogEnded, which GetTexts nulls when a part has
            // answers.
            if(currentDialogPart.DialogChoises.Count > 0)
            {
                ShowDialogChoises();
                return;
            }
            else
            {
                if(currentDialogPart.OnDialogEnded != null)
                {
                    currentDialogPart.OnDialogEnded.OnChoiseSelected?.Activate();
                }

                CloseDialogIfInactive();
                return;
            }
        }

        replicaText.text = "";
        string text = LocalizationSettings.StringDatabase.GetLocalizedString(currentDialogPart.TextKeys[replicaIndex]);

        // Typing lasts 0.02 s per character, so a 50-character line takes 1 s; PlayTextSound runs
        // on every tween update.
        currentTextTween = replicaText.DOText(text, text.Length * 0.02f, true).OnUpdate(PlayTextSound).OnComplete(() => {
            currentTextTween = null;
        });

        RefreshActiveSpeaker();
    }

    private void RefreshActiveSpeaker()
    {
        Sprite speakerSprite = null;

        foreach(Speaker speaker in currentSpeakers)
        {
            // The speaker is the third underscore-separated part of the text key, the same part
            // GetTexts stores as the speaker key: for "Dialog_Intro_Alice_1" it is "Alice".
            // Portraits are matched by sprite, so the image showing that sprite turns white over
            // 0.5 s and the others fade to grey.
            if (speaker.name.Equals(currentDialogPart.TextKeys[replicaIndex].Split('_')[2]))
            {
                speakerSprite = speaker.Sprite;
                break;
            }
        }

        foreach(Image speakerImage in speakerImages)
        {
            if (speakerImage.gameObject.activeSelf)
            {
                if (speakerImage.sprite.Equals(speakerSprite))
                {
                    speakerImage.DOColor(Color.white, 0.5f);
                }
                else
                {
                    speakerImage.DOColor(Color.gray, 0.5f);
                }
            }
        }
    }

    private void PlayTextSound()
    {
        SoundController.PlayTextSound();
    }

    private void ShowDialogChoises()
    {
        foreach(TextMeshProUGUI button in choiseButtons)
        {
            button.gameObject.SetActive(false);
            // Old listeners are removed so repeated showings don't stack handlers.
            button.GetComponent<Button>().onClick.RemoveAllListeners();
        }

        for (int i = 0; i < currentDialogPart.DialogChoises.Count; i++)
        {
            choiseButtons[i].text = LocalizationSettings.StringDatabase.GetLocalizedString(currentDialogPart.DialogChoises[i].TextKey);
            choiseButtons[i].gameObject.SetActive(true);
            // Copied into a local so each button's delegate keeps its own choice rather than the
            // shared loop index.
            var choise = currentDialogPart.DialogChoises[i];
            choiseButtons[i].GetComponent<Button>().onClick.AddListener(delegate
            {
                choise.OnChoiseSelected?.Activate();
                // If the selected action started a new dialog through StartDialog, isDialogActive
                // is true again and the panel stays open.
                CloseDialogIfInactive();
            });
        }
    }

    private void CloseDialogIfInactive()
    {
        if (!isDialogActive)
        {
            AnimatedSetActive(false, null);
        }
    }

    /// <summary>
    /// A negative y counts as hidden. Activating slides the panel to y 300 in 0.5 s. Deactivating
    /// reports DialogEnded, slides it to -600 and disables the object. If the panel is already in
    /// place, the callback runs at once. Listeners are removed after invoking so a reused event
    /// fires only once.
    /// </summary>
    public void AnimatedSetActive(bool activate, UnityEvent onAnimationFinished)
    {
        if (activate)
        {
            gameObject.SetActive(true);
            if (transform.position.y < 0)
            {
                transform.DOMoveY(300, 0.5f).OnComplete(() => { 
                    onAnimationFinished?.Invoke();
                    onAnimationFinished?.RemoveAllListeners();
                });
            }
            else
            {
                onAnimationFinished?.Invoke();
                onAnimationFinished?.RemoveAllListeners();
            }
        }
        else
        {
            if(transform.position.y > -599)
            {
                DialogController.Instance.DialogEnded();
                transform.DOMoveY(-600, 0.5f).OnComplete(() => { 
                    onAnimationFinished?.Invoke();
                    onAnimationFinished?.RemoveAllListeners();
                    gameObject.SetActive(false); 
                });
            }
            else
            {
                onAnimationFinished?.Invoke();
                onAnimationFinished?.RemoveAllListeners();
            }
        }
    }
}
