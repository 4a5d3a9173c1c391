/*
 * Drives the modal event panel. A show request is queued on a PanelQueue; when it runs, the panel
 * slides in, pauses the camera and types out a localized title, body text and one button per
 * choice. Picking a choice hides the other buttons and types the outcome below them, followed by a
 * close button. Clicking it fires the chosen variant's activation, flies any added cards to the
 * deck and slides the panel away, then clears the content and calls FreeQueue. Full events use the
 * large title and image; quick events use the small ones.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class UIEventPanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI eventTitle;
    [SerializeField] private TextMeshProUGUI eventTitleSmall;
    [SerializeField] private TextMeshProUGUI eventTextPreafab;
    [SerializeField] private Button buttonPrefab;
    [SerializeField] private Button closeButtonPrefab;
    [SerializeField] private Image eventImage;
    [SerializeField] private Image eventImageSmall;
    [SerializeField] private Transform panelRoot;
    [SerializeField] private Transform contentTransform;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private Transform flyingCardsRoot;
    [SerializeField] private FlyingObject flyingCardPrefab;
    [SerializeField] private Transform deckTransform;
    [SerializeField] private GameObject statusesPanel;
    [SerializeField] private SpendingsView eventSpendings;
    [SerializeField] private Animator eventAnimator;
    [SerializeField] private Transform finalFlyingCardRoot;

    /// <summary>
    /// Size of eventImage as laid out in the scene, read once in Awake before any sprite changes
    /// it; later sprites are clamped to fit inside it.
    /// </summary>
    private Vector2 maxImageSize;
    /// <summary>
    /// Event shown last; choice handlers read DontShowInMeta from this field rather than from the
    /// event captured in their closure.
    /// </summary>
    private TextGameEvent currentEvent;
    /// <summary>
    /// Image on this same object used as a dimming overlay; fading it to 0.5 alpha with
    /// raycastTarget on blocks clicks behind the panel while it is shown.
    /// </summary>
    private Image shadeImage;
    /// <summary>
    /// Added at runtime in Awake, so the scene object needs no PanelQueue of its own.
    /// </summary>
    private PanelQueue panelQueue;

    private void Awake()
    {
        shadeImage = GetComponent<Image>();
        panelQueue = gameObject.AddComponent<PanelQueue>();
        maxImageSize = eventImage.rectTransform.sizeDelta;
    }

    /// <summary>
    /// Null events are dropped before queuing; the display itself is handed to panelQueue as a
    /// callback rather than run directly.
    /// </summary>
    public void ShowTextGameEvent(TextGameEvent textGameEvent) 
    {
        if (textGameEvent == null)
            return;

        panelQueue.TryShow(() =>
        {
            RealShowTextGameEvent(textGameEvent);
        });
    }

    /// <summary>
    /// Same as ShowTextGameEvent except for the -100 passed as TryShow's second argument.
    /// </summary>
    public void ShowLateTextGameEvent(TextGameEvent textGameEvent) 
    {
        if (textGameEvent == null)
            return;

        panelQueue.TryShow(() =>
        {
            RealShowTextGameEvent(textGameEvent);
        },-100);
    }

    /// <summary>
    /// Runs when the queue invokes it. The image stays hidden during the 1-second slide and is
    /// re-enabled on completion together with the animator's Next trigger. Title and body are new
    /// instances of the text prefab appended to contentTransform, which relies on ClosePanel having
    /// destroyed the previous event's content.
    /// </summary>
    private void RealShowTextGameEvent(TextGameEvent textGameEvent) 
    {
        SoundController.PlaySfx(2);
        currentEvent = textGameEvent;
        shadeImage.DOFade(0.5f, 1f);
        shadeImage.raycastTarget = true;
        eventImage.enabled = false;

        panelRoot.DOLocalMoveX(980, 1).OnComplete(() =>
        {
            eventImage.enabled = true;
            eventAnimator.SetTrigger("Next");

        });

        eventTitleSmall.transform.parent.gameObject.SetActive(false);
        eventTitle.transform.parent.gameObject.SetActive(true);
        CameraController.IsPaused = true;

        // eventTitle is emptied rather than filled; the visible title is the enlarged titleMesh
        // inside the scroll content.
        eventTitle.text = string.Empty;

        var title = LocalizationSettings.StringDatabase.GetLocalizedString(textGameEvent.TitleKey);
        var titleMesh = Instantiate(eventTextPreafab, contentTransform);

        // DOText with richText true types the string over 0.5 s, and OnTextUpdate runs on each
        // tween step to play the typing sound and keep the scroll pinned.
        titleMesh.DOText(title, 0.5f, true).
            OnUpdate(OnTextUpdate);
        titleMesh.fontSize += 10f;

        var text = LocalizationSettings.StringDatabase.GetLocalizedString(textGameEvent.TextKey);
        var textMesh = Instantiate(eventTextPreafab, contentTransform);

        textMesh.DOText(text, 0.5f, true).
            OnUpdate(OnTextUpdate);

        eventImage.sprite = textGameEvent.EventSprite;
        eventImage.SetNativeSize();
        // Clamps each axis separately, so aspect ratio can change: a native 800x300 sprite with a
        // maximum of 600x400 ends up 600x300.
        eventImage.rectTransform.sizeDelta = Vector2.Min(maxImageSize, eventImage.rectTransform.sizeDelta);

        // Removes flying cards left from an earlier event before AddCloseButton can generate new
        // ones.
        ClearCardsPrefabs();
        ShowTextEventButtons(textGameEvent);
    }

    /// <summary>
    /// One button per solution. solutionIndex copies i because a C# for-loop variable is shared
    /// across iterations, so closures capturing i would all see its final value.
    /// </summary>
    private void ShowTextEventButtons(TextGameEvent textGameEvent)
    {
        // Captured by every click handler so the clicked button can reach its siblings.
        var buttons = new List<Button>();
        for (int i = 0; i < textGameEvent.TextGameEventSolutions.Count; i++)
        {
            var currentSolution = textGameEvent.TextGameEventSolutions[i];
            var solutionIndex = i;
            var newButton = Instantiate(buttonPrefab, contentTransform);
            buttons.Add(newButton);
            // Uses GetComponent, so the label must sit on the button's root object; the
            // quick-event buttons search children instead.
            newButton.GetComponent<TextMeshProUGUI>().
                DOText(LocalizationSettings.StringDatabase.GetLocalizedString(currentSolution.SolutionTextKey), 0.5f, true).
                OnUpdate(OnTextUpdate);
            newButton.onClick.AddListener(()=> 
            {
                // Events flagged DontShowInMeta are not recorded in LastRunEventsView; others are
                // stored with the chosen solution's index.
                if (!currentEvent.DontShowInMeta)
                {
                    LastRunEventsView.AddEvent(new ShowedEvent() { Event = textGameEvent, EventSolution = solutionIndex });
                }
                // The outcome returned by GetResolveVariant has its text and close button appended
                // below the choice buttons.
                ShowTextGameEventSolution(currentSolution.GetResolveVariant());
                // Hides and unhooks every other button and disables the clicked one, so a choice
                // can be made only once.
                buttons.ForEach(b =>
                {
                    if (b != newButton)
                    {
                        b.gameObject.SetActive(false);
                        b.onClick.RemoveAllListeners();
                    }
                        
                    newButton.interactable = false;
                    newButton.onClick.RemoveAllListeners();
                });
            });
        }
    }

    private void ClearButtons()
    {

    }

    /// <summary>
    /// Builds the outcome text: the localized resolve text, a blank line, then one line per
    /// AddValue result whose GameValue name is one of eight listed cases. Each line is the
    /// localized FractionPower label, a sign and a TMP sprite tag, so a positive Crime change
    /// yields the label followed by ": +&lt;sprite name=Crime&gt;". The amount itself is not shown.
    /// </summary>
    private void ShowTextGameEventSolution(EventSolutionResolveVariant resolveVariant) 
    {
        var spendings = new List<AddValue>();
        var sb = new StringBuilder();
        sb.AppendLine(LocalizationSettings.StringDatabase.GetLocalizedString(resolveVariant.ResolveTextKey));
        sb.AppendLine();
        foreach (var res in resolveVariant.OnVariantSelected.GetEventResults()) 
        {
            if (res.GetType() == typeof(AddValue))
            {
                var added = (AddValue)res;

                // Positive values get "+"; zero and negative values get "-".
                var sign = added.GetValue() > 0 ? "+" : "-";

                switch (added.GetGameValue().name)
                {
                    case "Bus":
                        sb.AppendLine(LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + sign + "<sprite name=" + added.GetGameValue().name + ">");
                        break;
                    case "Work":
                        sb.AppendLine(LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + sign + "<sprite name=" + added.GetGameValue().name + ">");
                        break;
                    case "Crime":
                        sb.AppendLine(LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + sign + "<sprite name=" + added.GetGameValue().name + ">");
                        break;
                    case "Gover":
                        sb.AppendLine(LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + sign + "<sprite name=" + added.GetGameValue().name + ">");
                        break;
                    case "Elite":
                        sb.AppendLine(LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + sign + "<sprite name=" + added.GetGameValue().name + ">");
                        break;
                    case "Robot":
                        sb.AppendLine(LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + sign + "<sprite name=" + added.GetGameValue().name + ">");
                        break;
                    case "Cyber":
                        sb.AppendLine(LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + sign + "<sprite name=" + added.GetGameValue().name + ">");
                        break;
                    case "Super":
                        sb.AppendLine(LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + sign + "<sprite name=" + added.GetGameValue().name + ">");
                        break;
                    // Names outside the list add no text line but can still be collected as
                    // spendings below.
                    default:

                        break;
                }
                // Substring match: any AddValue whose GameValue name contains "Spending" goes to
                // the spendings view, independent of the switch.
                if (added.GetGameValue().name.Contains("Spending"))
                {
                    spendings.Add(added);
                }
            }
        }

        var textMesh = Instantiate(eventTextPreafab, contentTransform);

        textMesh.DOText(sb.ToString(), 0.5f, true).
            OnUpdate(OnTextUpdate);

        // A fresh SpendingsView is placed in the content for each outcome and emptied before
        // filling; ClosePanel destroys it with the rest of the content.
        var spendingsController = Instantiate(eventSpendings, contentTransform);
        spendingsController.ClearSpendings();
        spendingsController.AddManySpendings(spendings);


        // ShowIncome on that view is deferred until the close button is clicked.
        AddCloseButton(resolveVariant, () => { spendingsController.ShowIncome(); });
    }

    /// <summary>
    /// On click, listeners run in the order added: ClosePanel, then the variant's Activate, then
    /// the optional action, then the card-flight handler. Cards are generated now, while the
    /// outcome is visible, and fly only on click.
    /// </summary>
    private void AddCloseButton(EventSolutionResolveVariant resolveVariant, System.Action action = null)
    {
        var newButton = Instantiate(closeButtonPrefab, contentTransform);
        newButton.GetComponent<TextMeshProUGUI>().
           DOText(LocalizationSettings.StringDatabase.GetLocalizedString("Close"), 0.5f, true).
           OnUpdate(OnTextUpdate);
        newButton.onClick.AddListener(ClosePanel);
        newButton.onClick.AddListener(resolveVariant.OnVariantSelected.Activate);
        if (action != null)
            newButton.onClick.AddListener(action.Invoke);
        AddAnimationEventToButton(resolveVariant, newButton, GenerateCards(resolveVariant));
    }

    /// <summary>
    /// Each card is reparented to finalFlyingCardRoot before flying, so ClearCardsPrefabs on
    /// flyingCardsRoot no longer reaches it; instead it destroys itself on arrival at
    /// deckTransform. The sound plays once per click, and only if there is at least one card.
    /// </summary>
    private void AddAnimationEventToButton(EventSolutionResolveVariant resolveVariant, Button newButton, List<FlyingObject> cards)
    {
        newButton.onClick.AddListener(() =>
        {
            foreach (var card in cards)
            {
                card.transform.SetParent(finalFlyingCardRoot);
                card.Fly(card.transform.position, deckTransform, () =>
                {
                    Destroy(card.gameObject);
                }, 1f, 0.8f);
            }
            if (cards.Count > 0)
            { 
                SoundController.PlaySfx(0);
            }

        });
    }

    /// <summary>
    /// Creates one flying card per AddCard, AddCardFirst or AddCardRandom result, copying the face
    /// sprite, back sprite and localized label from the card data. The checks compare exact types,
    /// so subclasses of these result types produce no card.
    /// </summary>
    private List<FlyingObject> GenerateCards(EventSolutionResolveVariant resolveVariant)
    {
        var generated = new List<FlyingObject>();
        foreach (var res in resolveVariant.OnVariantSelected.GetEventResults())
        {
            if (res.GetType() == typeof(AddCard))
            {
                var added = (AddCard)res;

                if (added.Card.GetType() == typeof(DialogCard))
                {
                    // continue moves to the next result, so a card whose exact type is DialogCard
                    // adds nothing to the list.
                    continue;
                }
                var card = Instantiate(flyingCardPrefab, flyingCardsRoot);
                card.image.sprite = added.Card.ButtonImage;
                card.backImage.sprite = added.Card.CardBackSprite;
                card.text.text = LocalizationSettings.StringDatabase.GetLocalizedString(added.Card.ButtonText);
                generated.Add(card);
            }
            if (res.GetType() == typeof(AddCardFirst))
            {
                var added = (AddCardFirst)res;

                if (added.Card.GetType() == typeof(DialogCard))
                {
                    continue;
                }
                var card = Instantiate(flyingCardPrefab, flyingCardsRoot);
                card.image.sprite = added.Card.ButtonImage;
                card.backImage.sprite = added.Card.CardBackSprite;
                card.text.text = LocalizationSettings.StringDatabase.GetLocalizedString(added.Card.ButtonText);
                generated.Add(card);
            }
            if (res.GetType() == typeof(AddCardRandom))
            {
                var added = (AddCardRandom)res;

                if (added.Card.GetType() == typeof(DialogCard))
                {
                    continue;
                }
                var card = Instantiate(flyingCardPrefab, flyingCardsRoot);
                card.image.sprite = added.Card.ButtonImage;
                card.backImage.sprite = added.Card.CardBackSprite;
                card.text.text = LocalizationSettings.StringDatabase.GetLocalizedString(added.Card.ButtonText);
                generated.Add(card);

            }
        }
        return generated;
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so destroying children while iterating the
    /// transform does not disturb the loop.
    /// </summary>
    private void ClearCardsPrefabs()
    {
        foreach (Transform panel in flyingCardsRoot)
        {
            Destroy(panel.gameObject);
        }
    }

    /// <summary>
    /// Queues the quick variant, calling TryShow without the -100 argument used by
    /// ShowLateTextGameEvent.
    /// </summary>
    public void ShowQuickGameEvent(QuickTextGameEvent quickEvent) 
    {
        panelQueue.TryShow(() =>
        {
            RealShowQuickGameEvent(quickEvent);
        });
    }

    /// <summary>
    /// Compact layout: the panel slides to x 930 and the small title block is shown while the large
    /// one is hidden. The title is typed into eventTitleSmall itself, not into the content. Choices
    /// are resolve variants used directly, with no GetResolveVariant step and no LastRunEventsView
    /// entry.
    /// </summary>
    private void RealShowQuickGameEvent(QuickTextGameEvent quickEvent)
    {
        shadeImage.DOFade(0.5f, 1f);
        shadeImage.raycastTarget = true;
        panelRoot.DOLocalMoveX(930, 1);
        
        eventTitleSmall.transform.parent.gameObject.SetActive(true);
        eventTitle.transform.parent.gameObject.SetActive(false);
        CameraController.IsPaused = true;

        // Both titles are emptied so text from an earlier event does not show while the typing
        // starts.
        eventTitle.text = string.Empty;
        eventTitleSmall.text = string.Empty;
        eventTitleSmall.DOText(LocalizationSettings.StringDatabase.GetLocalizedString(quickEvent.TitleKey), 0.5f).
            OnUpdate(OnTextUpdate);

        var textMesh = Instantiate(eventTextPreafab, contentTransform);

        textMesh.DOText(LocalizationSettings.StringDatabase.GetLocalizedString(quickEvent.TextKey), 0.5f, true).
            OnUpdate(OnTextUpdate);
        eventImageSmall.sprite = quickEvent.EventSprite;

        ClearCardsPrefabs();

        var buttons = new List<Button>();

        for (int i = 0; i < quickEvent.SolutionResolveVariants.Count; i++)
        {
            var currentSolution = quickEvent.SolutionResolveVariants[i];
            var newButton = Instantiate(buttonPrefab, contentTransform);
            buttons.Add(newButton);
            // GetComponentInChildren lets the label sit on a child of the button.
            newButton.GetComponentInChildren<TextMeshProUGUI>().
                DOText(LocalizationSettings.StringDatabase.GetLocalizedString(currentSolution.ResolveTextKey), 0.5f, true).
                OnUpdate(OnTextUpdate);
            newButton.onClick.AddListener(() =>
            {
                ShowQuickTextGameEventSolution(currentSolution);
                // Same single-choice lock as the full event: the other buttons are hidden and
                // unhooked, and the clicked one is disabled.
                buttons.ForEach(b =>
                {
                    if (b != newButton)
                    {
                        b.gameObject.SetActive(false);
                        b.onClick.RemoveAllListeners();
                    }
                });
                newButton.interactable = false;
                newButton.onClick.RemoveAllListeners();
            });
        }
    }

    /// <summary>
    /// Lists actual amounts instead of a sign. Each AddValue named Bus, Work, Crime, Gover or Elite
    /// adds "localized name: value", so Work with 3 gives the localized label followed by ": 3".
    /// Names containing "Score" add the same kind of line. Unlike the full outcome, no resolve text
    /// precedes the list.
    /// </summary>
    private void ShowQuickTextGameEventSolution(EventSolutionResolveVariant currentSolution)
    {
        var sb = new StringBuilder();
        sb.AppendLine();
        foreach (var res in currentSolution.OnVariantSelected.GetEventResults())
        {
            if (res.GetType() == typeof(AddValue))
            {
                var added = (AddValue)res;

                switch (added.GetGameValue().name)
                {
                    case "Bus":
                        sb.AppendLine($"{LocalizationSettings.StringDatabase.GetLocalizedString(added.GetGameValue().name)}: {added.GetValue()}");
                        break;
                    case "Work":
                        sb.AppendLine($"{LocalizationSettings.StringDatabase.GetLocalizedString(added.GetGameValue().name)}: {added.GetValue()}");
                        break;
                    case "Crime":
                        sb.AppendLine($"{LocalizationSettings.StringDatabase.GetLocalizedString(added.GetGameValue().name)}: {added.GetValue()}");
                        break;
                    case "Gover":
                        sb.AppendLine($"{LocalizationSettings.StringDatabase.GetLocalizedString(added.GetGameValue().name)}: {added.GetValue()}");
                        break;
                    case "Elite":
                        sb.AppendLine($"{LocalizationSettings.StringDatabase.GetLocalizedString(added.GetGameValue().name)}: {added.GetValue()}");
                        break;
                    default:

                        break;
                }
                if (added.GetGameValue().name.Contains("Score"))
                {
                    sb.AppendLine($"{LocalizationSettings.StringDatabase.GetLocalizedString(added.GetGameValue().name)}: {added.GetValue()}");
                }
            }
        }

        var textMesh = Instantiate(eventTextPreafab, contentTransform);

        textMesh.DOText(sb.ToString(), 0.5f, true).
            OnUpdate(OnTextUpdate);


        // No extra action is passed, so there is no spendings view and no income step.
        AddCloseButton(currentSolution);
    }

    /// <summary>
    /// The camera unpauses at once, but destroying the content and calling FreeQueue wait for the
    /// 1-second slide to x 2050 to finish.
    /// </summary>
    private void ClosePanel()
    {
        shadeImage.DOFade(0f, 1f);
        shadeImage.raycastTarget = false;
        panelRoot.DOLocalMoveX(2050, 1f).OnComplete(() =>
        {
            foreach (Transform panel in contentTransform)
            {
                Destroy(panel.gameObject);
            }
            panelQueue.FreeQueue();
        });
        CameraController.IsPaused = false;
    }

    /// <summary>
    /// Runs on every typing tween step of every text. A normalizedPosition of zero holds the
    /// ScrollRect at its bottom-left, which keeps the newest lines in view.
    /// </summary>
    private void OnTextUpdate() 
    {
        SoundController.PlayTextSound();
        scrollRect.normalizedPosition = Vector2.zero;
    }

    private void OnDestroy()
    {
        
    }
}
