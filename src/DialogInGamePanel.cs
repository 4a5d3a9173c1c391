/*
 * Runs an in-game dialog panel that slides in, types out localized lines one at a time with a
 * sound on each tween update, and highlights whoever is speaking. After the last line it offers
 * choices or a close button and flies any cards that were granted toward the deck. StartDialog
 * defers the start through a PanelQueue. RealStart resets state and calls NextReplica once the
 * slide-in ends, and Update also calls NextReplica on a click or Space. Closing slides the panel
 * out, destroys its content and frees the queue for the next dialog.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class DialogInGamePanel : MonoBehaviour
{
    /// <summary>
    /// Parent for every spawned line, income block, choice button and close button; all its
    /// children are destroyed when the panel slides out.
    /// </summary>
    [SerializeField] private Transform contentTransform;
    [SerializeField] private TextMeshProUGUI replicaTextPrefab;
    [SerializeField] private Button buttonPrefab;
    /// <summary>
    /// Slots are filled by index from currentSpeakers, so there must be at least as many slots as
    /// distinct speakers; each image's parent also holds that slot's name label.
    /// </summary>
    [SerializeField] private List<Image> speakerImages;
    [SerializeField] private ScrollRect scrollRect;

    [SerializeField] private Transform flyingCardsRoot;
    [SerializeField] private FlyingObject flyingCardPrefab;
    [SerializeField] private Transform deckTransform;
    [SerializeField] private Animator eventImageAnimator;
    [SerializeField] private Image eventImageHolder;

    /// <summary>
    /// Index into TextKeys of the line being shown; it is -1 between RealStart and the first
    /// NextReplica, which makes Update ignore input during the slide-in.
    /// </summary>
    private int replicaIndex;
    private DialogPart currentDialogPart;
    /// <summary>
    /// Non-null only while a line is still typing, because its OnComplete clears it; NextReplica
    /// uses this to decide between finishing the line and advancing.
    /// </summary>
    private Tween currentTextTween;
    /// <summary>
    /// True from RealStart until the last line is passed; while true, StartDialog is refused and
    /// input advances lines.
    /// </summary>
    private bool isDialogActive;

    private List<Speaker> currentSpeakers = new();
    private PanelQueue panelQueue;

    private void Awake()
    {
        // The queue is added at runtime; its slot is released only at the end of the slide-out in
        // AnimatedSetActive.
        panelQueue = gameObject.AddComponent<PanelQueue>();
    }

    private void Update()
    {
        if (isDialogActive && replicaIndex >= 0)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
            {
                // Input is dropped while the pause panel is open, so no line advances behind it.
                if (!PausePanel.IsActive) NextReplica();
            }
        }
    }


    /// <summary>
    /// Ignored while a dialog is running or for null; otherwise the start waits in the queue until
    /// earlier panels free it.
    /// </summary>
    public void StartDialog(DialogPart dialogPart)
    {
        Debug.Log($"TryStartDialog {isDialogActive} || {dialogPart}");

        if (isDialogActive || dialogPart == null) return;
        Debug.Log($"StartDialog");

        panelQueue.TryShow(() => RealStart(dialogPart));
    }

    /// <summary>
    /// Skips both the active check and the queue, so it can replace the part mid-dialog; lines
    /// already in the content stay on screen.
    /// </summary>
    public void ContinueDialog(DialogPart dialogPart)
    {
        RealStart(dialogPart);
    }
    private void RealStart(DialogPart dialogPart)
    {
        Debug.Log("RealStartDialog");
        isDialogActive = true;
        currentDialogPart = dialogPart;
        GetCurrentSpeakers(dialogPart);

        if (currentDialogPart.eventSprite != null)
        {
            eventImageAnimator.gameObject.SetActive(true);
            eventImageHolder.sprite = currentDialogPart.eventSprite;
            // The sprite is set now but shown only when the slide-in completes.
            eventImageHolder.enabled = false;
        }

        UnityEvent animationEnded = new UnityEvent();
        replicaIndex = -1;
        animationEnded.AddListener(NextReplica);
        AnimatedSetActive(true, animationEnded);
    }


    /// <summary>
    /// Builds the distinct speakers in order of first appearance, skipping empty keys; Single
    /// throws unless exactly one DialogController speaker has that name.
    /// </summary>
    private void GetCurrentSpeakers(DialogPart dialogPart)
    {
        currentSpeakers.Clear();

        foreach (string speaker in dialogPart.SpeakersKeys)
        {
            if (speaker == string.Empty) continue;
            Speaker sp = DialogController.Instance.Speakers.Single(s => s.name == speaker);
            if (!currentSpeakers.Contains(sp))
            {
                currentSpeakers.Add(sp);
            }
        }
        RefreshSpeakers();
    }

    private void RefreshSpeakers()
    {
        // Every slot is hidden first so slots left over from a dialog with more speakers do not
        // stay visible.
        speakerImages.ForEach(image =>
        {
            image.transform.parent.gameObject.SetActive(false);
        });

        for (int i = 0; i < currentSpeakers.Count; i++)
        {
            speakerImages[i].transform.parent.gameObject.SetActive(true);
            speakerImages[i].sprite = currentSpeakers[i].Sprite;
            speakerImages[i].color = Color.white;
            speakerImages[i].transform.parent.GetComponentInChildren<TextMeshProUGUI>(true).text = LocalizationSettings.StringDatabase.GetLocalizedString(currentSpeakers[i].name);
        }
    }

    /// <summary>
    /// A call does one of three things: finish the typing line, show the next line, or end the
    /// lines and show choices or the close button.
    /// </summary>
    public void NextReplica()
    {
        if (!isDialogActive) return;

        if (currentTextTween != null)
        {
            // Complete jumps to the full text and fires OnComplete, which clears the tween;
            // returning here means one press finishes a line and the next press advances.
            currentTextTween.Complete();
            return;
        }

        replicaIndex++;

        // Past the last line the dialog stops taking input; it shows choices if there are any,
        // otherwise it grants the end event's cards and offers Close.
        if (replicaIndex >= currentDialogPart.TextKeys.Count)
        {
            isDialogActive = false;

            if (currentDialogPart.DialogChoises.Count > 0)
            {
                ShowDialogChoises();
            }
            else
            {
                if (currentDialogPart.OnDialogEnded != null && currentDialogPart.OnDialogEnded.OnChoiseSelected != null)
                {
                    GenerateCards(currentDialogPart.OnDialogEnded.OnChoiseSelected);
                }
                CloseDialogIfInactive();
            }
            return;
        }

        TextMeshProUGUI newReplicaText = Instantiate(replicaTextPrefab, contentTransform);
        newReplicaText.text = "";

        string speakerName = "???";
        if (GetActiveSpeaker() != null)
        {
            speakerName = LocalizationSettings.StringDatabase.GetLocalizedString(GetActiveSpeaker().name);
        }

        string newText = "";
        // With an event picture the text has no bold speaker prefix.
        if (currentDialogPart.eventSprite == null)
        {
            newText = "<b>" + speakerName + ":</b> " + LocalizationSettings.StringDatabase.GetLocalizedString(currentDialogPart.TextKeys[replicaIndex]);
        }
        else
        {
            newText = LocalizationSettings.StringDatabase.GetLocalizedString(currentDialogPart.TextKeys[replicaIndex]);
        }


        // Duration is 0.01 s per character, tags included; a 150-character line types in 1.5 s.
        currentTextTween = newReplicaText.DOText(newText, newText.Length * 0.01f).OnUpdate(PlayTextSound).OnComplete(() =>
        {
            currentTextTween = null;
        });

        // On the last line the summary of the end event's outcomes is appended right under it.
        if (replicaIndex == currentDialogPart.TextKeys.Count - 1 && currentDialogPart.OnDialogEnded != null && currentDialogPart.OnDialogEnded.OnChoiseSelected != null)
        {
            ShowIncome(currentDialogPart.OnDialogEnded.OnChoiseSelected);
        }

        RefreshActiveSpeaker();
    }

    private Speaker GetActiveSpeaker()
    {
        foreach (Speaker sp in currentSpeakers)
        {
            // The speaker name is the third underscore-separated part of the text key, for example
            // "x_y_Name" gives "Name"; a key with fewer than three parts throws.
            if (sp.name.Equals(currentDialogPart.TextKeys[replicaIndex].Split('_')[2]))
            {
                return sp;
            }
        }
        return null;
    }


    /// <summary>
    /// Highlighting compares sprites, so the slot whose sprite matches the active speaker fades to
    /// white and the others fade to gray; with no active speaker, every slot goes gray.
    /// </summary>
    private void RefreshActiveSpeaker()
    {
        Sprite activeSpeakerSprite = null;

        if (GetActiveSpeaker() != null)
        {
            activeSpeakerSprite = GetActiveSpeaker().Sprite;
        }

        foreach (Image speakerImage in speakerImages)
        {
            if (speakerImage.gameObject.activeSelf)
            {
                if (speakerImage.sprite.Equals(activeSpeakerSprite))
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

    /// <summary>
    /// Lists value changes for the five named values and any value whose name contains "Spending",
    /// plus the first task text of each activated quest line.
    /// </summary>
    private void ShowIncome(SimpleEvent resolveVariant)
    {
        if (resolveVariant == null) return;
        if (resolveVariant.GetEventResults() == null) return;

        StringBuilder sb = new();
        foreach (EventResult result in resolveVariant.GetEventResults())
        {

            if (result is AddValue)
            {
                AddValue addValue = (AddValue)result;
                switch (addValue.GetGameValue().name)
                {
                    case "Bus":
                        sb.AppendLine(
                            $"{LocalizationSettings.StringDatabase.GetLocalizedString(addValue.GetGameValue().name)}: {addValue.GetValue()}");
                        break;
                    case "Work":
                        sb.AppendLine(
                            $"{LocalizationSettings.StringDatabase.GetLocalizedString(addValue.GetGameValue().name)}: {addValue.GetValue()}");
                        break;
                    case "Crime":
                        sb.AppendLine(
                            $"{LocalizationSettings.StringDatabase.GetLocalizedString(addValue.GetGameValue().name)}: {addValue.GetValue()}");
                        break;
                    case "Gover":
                        sb.AppendLine(
                            $"{LocalizationSettings.StringDatabase.GetLocalizedString(addValue.GetGameValue().name)}: {addValue.GetValue()}");
                        break;
                    case "Elite":
                        sb.AppendLine(
                            $"{LocalizationSettings.StringDatabase.GetLocalizedString(addValue.GetGameValue().name)}: {addValue.GetValue()}");
                        break;
                }

                if (addValue.GetGameValue().name.Contains("Spending"))
                {
                    sb.AppendLine(
                        $"{LocalizationSettings.StringDatabase.GetLocalizedString(addValue.GetGameValue().name)}: {addValue.GetValue()}");
                }
            }

            if (result is ActivateQuestLine)
            {
                // Only task 0 of the quest line is shown.
                Task questTask = ((ActivateQuestLine)result).questLine.GetTask(0);
                if (questTask != null)
                    sb.AppendLine(LocalizationSettings.StringDatabase.GetLocalizedString(questTask.GetTextKey()) ?? "");
            }
        }
        // The block is added whenever the result list exists, even if nothing matched and the text
        // is empty.
        TextMeshProUGUI newIncomeText = Instantiate(replicaTextPrefab, contentTransform);
        newIncomeText.text = $"{sb}";
    }


    private void PlayTextSound()
    {
        SoundController.PlayTextSound();
        // This runs on every tween update, so the sound repeats while text types; a zero
        // normalized position keeps the scroll view at the bottom, where new lines appear.
        scrollRect.normalizedPosition = Vector3.zero;
    }


    /// <summary>
    /// One button is made per choice, and its label is typed into a TextMeshProUGUI on the button
    /// object itself.
    /// </summary>
    private void ShowDialogChoises()
    {
        List<Button> buttons = new List<Button>();
        for (int i = 0; i < currentDialogPart.DialogChoises.Count; i++)
        {
            Button newButton = Instantiate(buttonPrefab, contentTransform);
            buttons.Add(newButton);
            newButton.GetComponent<TextMeshProUGUI>().DOText(LocalizationSettings.StringDatabase.GetLocalizedString(currentDialogPart.DialogChoises[i].TextKey), 0.5f).OnUpdate(PlayTextSound);

            // The choice is copied to a local so each listener captures its own choice, not the
            // loop variable.
            DialogChoise choise = currentDialogPart.DialogChoises[i];
            newButton.onClick.AddListener(delegate
            {
                // The other buttons are hidden and unhooked; the clicked one stays as a disabled
                // record of the answer.
                buttons.ForEach(b =>
                {
                    if (b != newButton)
                    {
                        b.gameObject.SetActive(false);
                        b.onClick.RemoveAllListeners();
                    }
                });

                if (choise.OnChoiseSelected != null)
                {
                    // The choice's event is activated before its cards are visualized.
                    choise.OnChoiseSelected?.Activate();
                    GenerateCards(choise.OnChoiseSelected);
                }

                // isDialogActive is already false here, so the close button is always appended.
                CloseDialogIfInactive();

                newButton.interactable = false;
                newButton.onClick.RemoveAllListeners();
            });
        }
    }

    /// <summary>
    /// Both callers reach this after isDialogActive is cleared; the button's label is the localized
    /// "Close" key.
    /// </summary>
    private void CloseDialogIfInactive()
    {
        if (!isDialogActive)
        {
            Button closeButton = Instantiate(buttonPrefab, contentTransform);
            closeButton.GetComponent<TextMeshProUGUI>().DOText(LocalizationSettings.StringDatabase.GetLocalizedString("Close"), 0.5f).OnUpdate(PlayTextSound);
            closeButton.onClick.AddListener(delegate
            {
                AnimatedSetActive(false, null);

                // The end event is activated on close whether or not a choice was taken, after the
                // slide-out has begun.
                currentDialogPart.OnDialogEnded?.OnChoiseSelected?.Activate();
            });
        }
    }

    /// <summary>
    /// Visualizes outcomes: each AddCard, AddCardFirst or AddCardRandom result whose card is not a
    /// DialogCard gets a flying card, and each AddValue shows an income popup at the panel's
    /// position.
    /// </summary>
    private void GenerateCards(SimpleEvent resolveVariant)
    {
        if (resolveVariant == null) return;
        if (resolveVariant.GetEventResults() == null) return;

        List<FlyingObject> flyingObjects = new();
        foreach (EventResult result in resolveVariant.GetEventResults())
        {
            // Exact type checks are used, so subclasses of these result types are not matched.
            if (result.GetType() == typeof(AddCard))
            {
                AddCard addCard = (AddCard)result;
                // A DialogCard skips the rest of this result's checks and gets no visual.
                if (addCard.Card.GetType() == typeof(DialogCard))
                    continue;

                FlyingObject flyingObject = Instantiate(flyingCardPrefab, flyingCardsRoot);
                flyingObject.image.sprite = addCard.Card.ButtonImage;
                flyingObject.backImage.sprite = addCard.Card.CardBackSprite;
                flyingObject.text.text = LocalizationSettings.StringDatabase.GetLocalizedString(addCard.Card.ButtonText);
                flyingObjects.Add(flyingObject);
            }

            if (result.GetType() == typeof(AddCardFirst))
            {
                AddCardFirst addCard = (AddCardFirst)result;
                if (addCard.Card.GetType() == typeof(DialogCard))
                    continue;

                FlyingObject flyingObject = Instantiate(flyingCardPrefab, flyingCardsRoot);
                flyingObject.image.sprite = addCard.Card.ButtonImage;
                flyingObject.backImage.sprite = addCard.Card.CardBackSprite;
                flyingObject.text.text = LocalizationSettings.StringDatabase.GetLocalizedString(addCard.Card.ButtonText);
                flyingObjects.Add(flyingObject);
            }

            if (result.GetType() == typeof(AddCardRandom))
            {
                AddCardRandom addCard = (AddCardRandom)result;
                if (addCard.Card.GetType() == typeof(DialogCard))
                    continue;

                FlyingObject flyingObject = Instantiate(flyingCardPrefab, flyingCardsRoot);
                flyingObject.image.sprite = addCard.Card.ButtonImage;
                flyingObject.backImage.sprite = addCard.Card.CardBackSprite;
                flyingObject.text.text = LocalizationSettings.StringDatabase.GetLocalizedString(addCard.Card.ButtonText);
                flyingObjects.Add(flyingObject);
            }

            if (result.GetType() == typeof(AddValue))
            {
                AddValue addValue = (AddValue)result;
                UIIncomeVisualizator.Instance.VisualizeIncomeGameValue(transform.position, addValue.GetGameValue(), addValue.GetValue());
            }

        }

        // Cards are collected first and flown together after a short delay.
        StartCoroutine(StartFlying(flyingObjects));
    }
    private IEnumerator StartFlying(List<FlyingObject> cards)
    {
        yield return new WaitForSeconds(0.1f);
        foreach (FlyingObject card in cards)
        {
            // Each card is moved from flyingCardsRoot to the panel's parent before flying and is
            // destroyed on arrival at the deck.
            card.transform.SetParent(transform.parent);
            card.Fly(card.transform.position, deckTransform, () =>
            {
                Destroy(card.gameObject);
            });
        }
    }

    /// <summary>
    /// Local x marks visibility: showing moves to 980 only when x is above 929, and hiding moves to
    /// 1730 only when x is below 1729; otherwise the callback runs at once with no move.
    /// </summary>
    public void AnimatedSetActive(bool activate, UnityEvent onAnimationFinished)
    {
        if (activate)
        {
            gameObject.SetActive(true);

            if (transform.localPosition.x > 929)
            {
                transform.DOLocalMoveX(980, 0.5f).OnComplete(() =>
                {
                    if (currentDialogPart.eventSprite != null)
                    {
                        eventImageHolder.enabled = true;
                        eventImageAnimator.SetTrigger("Next");
                    }

                    onAnimationFinished?.Invoke();
                    // Listeners are cleared after invoking, so a reused event does not run them
                    // again.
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
            if (transform.localPosition.x < 1729)
            {
                // The controller is told the dialog ended and the content is destroyed before the
                // slide-out starts.
                DialogController.Instance.DialogEnded();
                foreach (Transform child in contentTransform)
                {
                    Destroy(child.gameObject);
                }

                transform.DOLocalMoveX(1730, 0.5f).OnComplete(() =>
                {
                    if (currentDialogPart.eventSprite != null)
                    {
                        eventImageHolder.enabled = false;
                        eventImageAnimator.gameObject.SetActive(false);
                    }

                    onAnimationFinished?.Invoke();
                    onAnimationFinished?.RemoveAllListeners();

                    // The callback runs before deactivation, and freeing the queue lets the next
                    // queued dialog start.
                    gameObject.SetActive(false);
                    panelQueue.FreeQueue();
                });
            }
            else
            {
                // The panel is already out, so the queue is not freed on this path.
                onAnimationFinished?.Invoke();
                onAnimationFinished?.RemoveAllListeners();
            }
        }
    }
}
