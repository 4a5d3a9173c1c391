/*
 * Shows a card's images, text and bubble on a canvas. Setting Card fills in the visuals once.
 * After that, Update rescales the parent canvas every frame from the camera height, so the card
 * grows and shrinks with zoom.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PassiveCardUI : MonoBehaviour
{
    [HideInInspector]
    private Card card;
    [SerializeField] protected Image mainImage;
    [SerializeField] protected TextMeshProUGUI text;
    [SerializeField] protected Bubble bubble;
    [SerializeField] protected Image cardBackImage;
    [SerializeField] protected Image cardFormImage;
    [SerializeField] protected Sprite defaultCardBack;
    [SerializeField] private RectTransform cardRect;
    /// <summary>
    /// With zoomMax 250, a camera at height 250 gives scale 0.03 and one at 100 gives 0.012. Below
    /// about 41.7 the scale stays at minCanvasScale, 0.005.
    /// </summary>
    private float maxCanvasScale = 0.03f;
    private float minCanvasScale = 0.005f;
    private float zoomMax = 250f;
    private float zoomMin = 40f;
    private float zoomFactor;
    private float resultScale;
    private Vector3 nextScale;
    private RectTransform parentCanvasTransform;
    [HideInInspector]
    public Card Card { get => card; set => SetCard(value); }

    protected void Awake()
    {
        // The form overlay stays invisible until a card with a form sprite is set.
        cardFormImage.color = Color.clear;
        // The parent must have a RectTransform, because Update scales it.
        parentCanvasTransform = transform.parent.gameObject.GetComponent<RectTransform>();
    }
    
    void Update()
    {
        if (this.gameObject.activeInHierarchy)
        {
            zoomFactor = CameraController.Instance.GetCameraPosition().y / zoomMax;
            this.resultScale = maxCanvasScale * zoomFactor;
            if (this.resultScale < minCanvasScale)
            {
                this.resultScale = minCanvasScale;
            }
            // The negative x mirrors the canvas horizontally. A zero-duration DOScale applies the
            // scale at once.
            nextScale.Set(-resultScale, resultScale, resultScale);
            parentCanvasTransform.DOScale(nextScale, 0);  
        }
    }

    /// <summary>
    /// Uses the default back when the card has none. A missing form sprite is hidden by making the
    /// image clear, not by disabling it.
    /// </summary>
    void SetCard(Card _card)
    {
        card = _card;
        mainImage.sprite = card.ButtonImage;
        if (card.CardBackSprite != null)
        {
            cardBackImage.sprite = card.CardBackSprite;
        }
        else
        {
            cardBackImage.sprite = defaultCardBack;
        }
        if (card.CardFormSprite != null)
        {
            cardFormImage.sprite = card.CardFormSprite;
            cardFormImage.color = Color.white;
        }
        else
        {
            cardFormImage.color = Color.clear;
        }
        bubble.Activate(card);
        card.SetTextAction(t => text.text = t);
    }
}
