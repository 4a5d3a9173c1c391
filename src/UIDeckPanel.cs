/*
 * Deck browser panel, reachable through a static instance. ShowPanel lists every card in the base
 * pool's deck and release piles, sorted by name, and pauses the camera; HidePannel hides it and
 * unpauses. In delete mode a tapped tile opens a confirmation view; confirming removes the card,
 * updates the card panel and closes everything.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization.Settings;

public class UIDeckPanel : MonoBehaviour
{
    public static UIDeckPanel Instance;

    [SerializeField]
    private DeckCardView cardPrefab;
    [SerializeField]
    private Transform contentRoot;
    [SerializeField] 
    Transform deleteConfirmationRoot;
    [SerializeField] 
    DeckCardView deleteCardView;
    [SerializeField]
    CardPanelUI cardPanelUI;

    [SerializeField] GameObject CardDeleteText;

    List<DeckCardView> cardSlots = new List<DeckCardView>();

    private void Awake()
    {
        // The instance is registered before the panel deactivates itself, so other code can open
        // it while it starts hidden.
        Instance = this;
        gameObject.SetActive(false);
    }

    private void Update()
    {
        Input.GetKeyDown(KeyCode.Escape);
    }

    public void ShowPanel(bool IsDeleteModeEnabled)
    {
        CardDeleteText.SetActive(IsDeleteModeEnabled);
        gameObject.SetActive(true);
        CameraController.IsPaused = true;
        
        CardPool cardpool = CardManager.GetBasePool();
        var allCards = new List<Card>();

        cardpool.GetDeck().ForEach(card =>
        {
            allCards.Add(card);
        });
        cardpool.GetRelease().ForEach(card =>
        {
            allCards.Add(card);
        });

        // Sorting by name gives a stable order no matter how cards are split between the two
        // piles.
        allCards.Sort((x, y) => x.name.CompareTo(y.name));

        // Slots are reused and created only when needed: with 20 cards and 15 slots, 5 are
        // instantiated. With 12 cards and 15 slots, slots 12 to 14 are hidden below.
        for (int i = 0; i < allCards.Count; i++)
        {
            if (cardSlots.Count <= i)
            {
                cardSlots.Add(Instantiate(cardPrefab, contentRoot));
            }

            cardSlots[i].gameObject.SetActive(true);
            cardSlots[i].ShowCard(allCards[i], this);
            cardSlots[i].IsEnableToDeleteCard = IsDeleteModeEnabled;
        }

        if (cardSlots.Count > allCards.Count)
        {
            for (int i = allCards.Count; i < cardSlots.Count; i++)
            {
                cardSlots[i].gameObject.SetActive(false);
            }
        }
    }

    public void HidePannel()
    {
        gameObject.SetActive(false);
        CameraController.IsPaused = false;
    }

    /// <summary>
    /// Toggles the panel; opening it this way always turns delete mode off.
    /// </summary>
    public void ShowDeckButton()
    {
        if (gameObject.activeInHierarchy)
        {
            HidePannel();
        }
        else
        {
            ShowPanel(false);
        }
    }

    /// <summary>
    /// The card is not removed here; the confirmation view only shows it until Yes or No is
    /// pressed.
    /// </summary>
    internal void DeleteCard(Card card)
    {
        deleteConfirmationRoot.gameObject.SetActive(true);
        deleteCardView.ShowCard(card, this);
    }

    /// <summary>
    /// Removes the card shown in the confirmation view, lets the card panel react to that card,
    /// then closes both the confirmation and the panel, which unpauses the camera.
    /// </summary>
    public void DeleteButtonYes()
    {
        CardManager.RemoveCard(deleteCardView.GetCard());
        cardPanelUI.CheckCards(deleteCardView.GetCard());
        deleteConfirmationRoot.gameObject.SetActive(false);
        HidePannel();
    }
    public void DeleteButtonNo()
    {
        deleteConfirmationRoot.gameObject.SetActive(false);
    }
}
