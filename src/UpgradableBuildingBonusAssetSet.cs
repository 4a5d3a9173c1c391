/*
 * Produces four cards, one for each tier. Each tier chooses uniformly at random among the cards
 * whose threshold is at or below the current value of that tier's game value.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradableBuildingBonusAssetSet", menuName = "Technotopia/BonusAsset/UpgradableBuildingBonusAssetSet")]
public class UpgradableBuildingBonusAssetSet : SerializedScriptableObject
{
    /// <summary>
    /// Each entry maps a card to the minimum value of the matching targetValue at which the card
    /// becomes available.
    /// </summary>
    [SerializeField] private Dictionary<Card, float> cards0 = new Dictionary<Card, float>();
    [SerializeField] private Dictionary<Card, float> cards1 = new Dictionary<Card, float>();
    [SerializeField] private Dictionary<Card, float> cards2 = new Dictionary<Card, float>();
    [SerializeField] private Dictionary<Card, float> cards3 = new Dictionary<Card, float>();

    [SerializeField] private GameValue targetValue0;
    [SerializeField] private GameValue targetValue1;
    [SerializeField] private GameValue targetValue2;
    [SerializeField] private GameValue targetValue3;


    /// <summary>
    /// The list order follows tiers 0 to 3.
    /// </summary>
    public List<Card> Get()
    {
        return new List<Card>() { 
            GetCard(targetValue0, cards0),
            GetCard(targetValue1, cards1),
            GetCard(targetValue2, cards2),
            GetCard(targetValue3, cards3),
        };
    }

    private Card GetCard(GameValue value, Dictionary<Card, float> cards)
    {
        List<Card> validCards = new List<Card>();
        foreach(Card card in cards.Keys)
        {
            // With thresholds {A: 0, B: 10, C: 25} and a value of 12, A and B qualify.
            if(cards[card] <= value.Get())
            {
                validCards.Add(card);
            }
        }
        // The integer Random.Range excludes its upper bound, so any valid index can be chosen. At
        // least one card must qualify, because indexing an empty list throws.
        return validCards[Random.Range(0, validCards.Count)];
    }
}
