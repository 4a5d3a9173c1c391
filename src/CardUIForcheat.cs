using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class CardUIForCheat : CardUI
{
    
    protected void Awake()
    {
        endOfTurn = ContextKey.Get("endOfTurn");
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }
    private void Start() { } // keeps the card the cheat menu gave, where CardUI's Start would draw one from the deck
    public void GetCard(Card setCard)
    {
        Card = setCard;
        mainImage.sprite = Card.ButtonImage;

        Card.SetTextAction((t) => text.text = t);
    }
    void OnClick()
    {
        Card.OnClick(this);
    }

    public override void Next(bool endTurn = false)
    {
        GetCard(Card);
        if(endTurn)
            EventSystem.ThrowTrigger(endOfTurn);
    }
}
