/*
 * Shows a text bubble describing the card it was last given. The public Activate routes a card by
 * its runtime type to an overload that makes the bubble visible and builds its text. Content is
 * rebuilt only when a different card arrives. For building cards with income and destination, the
 * bubble can Subscribe to the income value, so Call rebuilds the text when it changes. The income
 * subscription held for the current card is dropped whenever the card changes and when the bubble
 * is destroyed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;

public class Bubble : MonoBehaviour, IGameValueListener
{
    [SerializeField]
    TextMeshProUGUI bubbleText;
    [SerializeField]
    BubbleCard bubbleCardPrefab;
    [SerializeField]
    private FractionColorDictionary fractionColorDictionary;
    /// <summary>
    /// The card whose text is shown now; it also decides which income value Subscribe and
    /// Unsubscribe act on.
    /// </summary>
    Card currentCard;
    
    void Start()
    {        
    }

    /// <summary>
    /// Returns true and leaves everything untouched when the same card is passed again. Otherwise
    /// it clears the text, destroys child objects, and unsubscribes from the previous card's
    /// income. It does this before storing the new card, because Unsubscribe reads currentCard. It
    /// returns false so the caller builds fresh content.
    /// </summary>
    private bool IsCardAlreadyActivated(Card card)
    {
        if (currentCard == card) return true;
        bubbleText.text = "";
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
        Unsubscribe();
        currentCard = card;
        return false;
    }
    
    /// <summary>
    /// Rebuilds the text in place for building cards only, without the card-change check, so a
    /// refreshed income shows for the card that is already displayed.
    /// </summary>
    private void UpdateCardText()
    {
        if (currentCard == null) return;
        if(currentCard is BuildingCard || currentCard is BuildingCardWithEvent)
        {
            var buildingCard = (BuildingCard)currentCard;
            bubbleText.text = "";
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }
            AddBuildingTexts(buildingCard);
        }
    }

    public void Activate(Card card)
    {
        // The switch takes the first case whose type matches, so a card fitting several patterns
        // goes to the earliest listed; card types not listed leave the bubble unchanged.
        switch (card)
        {
            case DialogCard dialog:
                Activate(dialog);
                break;
               
            case QuickEventCard quickEvent:
                Activate(quickEvent);
                break;
            
            case BuildingCardWithEvent buildingCardWithEvent:
                Activate(buildingCardWithEvent);
                break;
            
            case BuildingCard buildingCard:
                Activate(buildingCard);
                break;

            case ActionCard actionCard:
                Activate(actionCard);
                break;
        }
    }

    public void Activate(ActionCard card)
    {
        gameObject.SetActive(true);
        if (IsCardAlreadyActivated(card)) return;
        AddLocalizedText(card.ButtonText + "_description");
    }
    
    public void Activate(DialogCard card)
    {
        gameObject.SetActive(true);
        if (IsCardAlreadyActivated(card)) return;
		
        // These two dialog cards get an empty bubble: the old content was already cleared above
        // and nothing is added.
        if (card.ButtonText == "Present" || card.ButtonText == "Virus") return;
		
        AddLocalizedText("DialogCard_description");
    }
    
    public void Activate(QuickEventCard card)
    {
        gameObject.SetActive(true);
        if (IsCardAlreadyActivated(card)) return;
        AddLocalizedText("QuickEventCard_description");
    }
    
    public void Activate(BuildingCard card)
    {
        gameObject.SetActive(true);
        if (IsCardAlreadyActivated(card)) return;
        
        AddBuildingTexts(card);
    }

    /// <summary>
    /// When both income and destination are set, the result reads income, destination name, a
    /// newline, then the localized "&lt;ButtonText&gt;_description"; otherwise only the description
    /// is added.
    /// </summary>
    private void AddBuildingTexts(BuildingCard card)
    {
        if (card.income != null && card.destination != null)
        {
            AddIncomeText(card);
            bubbleText.text += "\n";
        }
        AddLocalizedText(card.ButtonText + "_description");
    }

    public void Activate(BuildingCardWithEvent card)
    {
        Activate((BuildingCard)card);
    }

    private void AddSimpleEventEffects(SimpleEvent simpleEvent)
    {
        foreach (var eventResult in simpleEvent.GetEventResults())
        {
        }
    }

    private TextMeshProUGUI AddLocalizedText(string key)
    {
        return AddText(LocalizationSettings.StringDatabase.GetLocalizedString(key));
    }

    private TextMeshProUGUI AddText(string text)
    {
        bubbleText.text += text;
        return bubbleText;
    }
    
    /// <summary>
    /// Appends the localized destination name, then puts the income's string in front of all text
    /// in the bubble. This yields "&lt;income&gt;&lt;name&gt;" only because callers clear the text
    /// first.
    /// </summary>
    private TextMeshProUGUI AddIncomeText(BuildingCard card)
    {
        var text = AddLocalizedText(card.destination.name);
        text.text = card.income.ToString() + text.text;
        return text;
    }

    private TextMeshProUGUI AddColorizedText(string text, Color color)
    {
        var newText = AddText(text);
        newText.color = color;
        return newText;
    }

    private void AddCard(Card card)
    {
        Instantiate(bubbleCardPrefab, transform).ShowCard(card);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public float GetHeight()
    {
        return GetComponent<RectTransform>().sizeDelta.y;
    }

    /// <summary>
    /// Called by an income value this bubble subscribed to; only building cards trigger a rebuild.
    /// </summary>
    public void Call(GameValue gameValue)
    {
        switch (currentCard)
        {
            case BuildingCard buildingCard:
                UpdateCardText();
                break;
        }
    }

    /// <summary>
    /// Does nothing in the scene named "TutorialScene" or with no card. Subscribing uses the same
    /// income-and-destination test as Unsubscribe, so every subscription made here can be undone
    /// there.
    /// </summary>
    public void Subscribe()
    {
        if (SceneManager.GetActiveScene().name == "TutorialScene")
            return;
        if (currentCard == null) return;
        switch (currentCard)
        {
            case BuildingCard buildingCard:
                if (buildingCard.income != null && buildingCard.destination != null)
                {
                    buildingCard.income.Subscribe(this);
                }
                break;
        }
    }

    public void Unsubscribe()
    {
        if (currentCard == null) return;
        switch (currentCard)
        {
            case BuildingCard buildingCard:
                if (buildingCard.income != null && buildingCard.destination != null)
                {
                    buildingCard.income.Unsubscribe(this);
                }
                break;
        }
    }

    private void OnDestroy()
    {
        Unsubscribe();
    }
}
