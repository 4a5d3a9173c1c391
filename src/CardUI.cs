/*
 * One card slot in the hand. It holds a Card, draws replacements from CardManager and shows the
 * card's art, form overlay, bubble and label, with the label fed through a callback passed to the
 * card's SetTextAction. A click forwards to Card.OnClick, which may call Next to deal a new card.
 * Hovering grows the slot by the bubble's height with a DOTween animation, and Enable toggles
 * clicking, resetting the card on disable.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [HideInInspector]
    private Card card;

    /// <summary>
    /// The setter goes through SetCard, which dereferences the value, so assigning null throws.
    /// </summary>
    [HideInInspector]
    public Card Card
    {
        get
        {
            return card;
        }
        set
        {
            SetCard(value);
        }
    }

    [SerializeField]
    protected Image mainImage;
    [SerializeField]
    protected TextMeshProUGUI text;
    [SerializeField]
    protected Bubble bubble;
    [SerializeField]
    protected Image cardBackImage;
    [SerializeField]
    protected Image cardFormImage;
    [SerializeField]
    protected Sprite defaultCardBack;
    [SerializeField]
    private RectTransform cardRect;

    [SerializeField]
    protected Button button;

    protected ContextKey endOfTurn;

    Tween animationTween;

    /// <summary>
    /// Zero means not yet measured. SetCard resets it because the bubble's height depends on the
    /// card.
    /// </summary>
    Vector2 sizeWithBubble = Vector2.zero;
    Vector2 sizeWithoutBubble;

    protected bool IsInitialize()
    {
        return Card != null;
    }

    protected void Awake()
    {
        endOfTurn = ContextKey.Get("endOfTurn");
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
        // The size in the editor layout is taken as the collapsed size.
        sizeWithoutBubble = cardRect.sizeDelta;
        cardFormImage.color = Color.clear;
    }

    private void Start()
    {
        GetCard();
    }

    public void GetCard()
    {
        // The outgoing card returns to its pool's release pile, except single-use cards, which are
        // dropped.
        if (Card != null && !Card.IsSingleUse)
        {
            CardManager.Add(Card);
        }

        // GetNext draws only from the base pool.
        Card = CardManager.GetNext();

        Card.OnGetInHand?.Invoke();
    }

    private void SetCard(Card _card)
    {
        card = _card;

        mainImage.sprite = card.ButtonImage;

        if (card.CardBackSprite != null)
        {
            cardBackImage.sprite = card.CardBackSprite;
        } else
        {
            cardBackImage.sprite = defaultCardBack;
        }

        if (card.CardFormSprite != null)
        {
            cardFormImage.sprite = card.CardFormSprite;
            cardFormImage.color = Color.white;
        } else
        {
            cardFormImage.color = Color.clear;
        }

        sizeWithBubble = Vector2.zero;

        bubble.Unsubscribe();
        bubble.Activate(card);
        bubble.Subscribe();

        // The card keeps this callback and may call it later, for example when the locale or a
        // watched value changes.
        card.SetTextAction((string t) => text.text = t);
    }

    public void ResetCard()
    {
        // Unlike GetCard, this returns the card even when it is single-use. Clearing the field
        // first stops GetCard from adding it a second time.
        CardManager.Add(card);
        card = null;
        GetCard();
    }

    public virtual void Next(bool endTurn = false)
    {
        GetCard();

        if (endTurn) {
            // The end-of-turn trigger fires after the replacement card is already in place.
            EventSystem.ThrowTrigger(this.endOfTurn);
        }
    }

    void OnClick()
    {
        Card.OnClick(this);
    }

    void OnMouseEnter()
    {

    }

    internal void Enable(bool active)
    {
        Debug.Log($"button.enabled {active}");
        button.enabled = active;

        if (!active)
        {
            // Disabling calls the card's OnReset; for building cards this cancels the pending
            // building selection.
            Card?.OnReset();
        }
    }

    void AnimateBubble(bool isActive)
    {
        if (sizeWithBubble == Vector2.zero)
        {
            sizeWithBubble = sizeWithoutBubble;
            // The expanded height is the collapsed height + 50 + bubble height; for example, 200
            // collapsed with an 80 bubble gives 330.
            sizeWithBubble.y += 50 + bubble.GetHeight();
        }

        if (animationTween != null)
        {
            // Killing the running tween keeps quick enter/exit events from animating against each
            // other.
            animationTween.Kill();
            animationTween = null;
        }

        if (isActive)
        {
            animationTween = cardRect.DOSizeDelta(sizeWithBubble, 0.5f);
        } else
        {
            animationTween = cardRect.DOSizeDelta(sizeWithoutBubble, 0.5f);
        }

        animationTween.Play();
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        AnimateBubble(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        AnimateBubble(false);
    }

    private void OnDestroy()
    {
        // The card held at destruction is handed to DeckSaver.
        DeckSaver.AddUiCard(card);
    }
}
