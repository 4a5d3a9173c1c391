/*
 * The card deck's data types: a card's state in the deck, the districts a card can be tied to,
 * the card kinds, the deck profile asset, and the card assets with the draw statistics and
 * chance that CardController draws them with.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum CardState
{
    Available,
    Active,
    Deleted
}

public enum DistrictType
{
    Commerce,
    Politic,
    Guild,
    Plant,
    Warehouse
}

public enum TypeCard
{
    Commerce,
    Politic,
    Guild,
    Plant,
    Warehouse,
    Special
}

[CreateAssetMenu]
public class DeckProfile : ScriptableObject
{
}

[CreateAssetMenu]
public class CardSO : ScriptableObject
{
    public Sprite _bG;
    public TypeCard _type;
    public bool _isCardTieToDistrict;
}

/// <summary>
/// The chance in percent that the next draw is a special card; it grows by step with each draw.
/// </summary>
[CreateAssetMenu]
public class ChanceChance : ScriptableObject
{
    public float specialChance;
    public float step;

    public void SetChance()
    {
        specialChance = Mathf.Min(100, specialChance + step);
    }
}

/// <summary>
/// The cards to draw from and how many times each was drawn.
/// </summary>
[CreateAssetMenu]
public class StatsSO : ScriptableObject
{
    public List<CardSO> cards = new List<CardSO>();
    public Dictionary<CardSO, int> drawCounts = new Dictionary<CardSO, int>();

    public CardSO SelectRandomCard(CardSO current, ChanceChance chance)
    {
        bool special = Random.Range(0f, 100f) < chance.specialChance;
        var pool = cards.Where(c => c != current && (c._type == TypeCard.Special) == special).ToList();
        return pool.Count == 0 ? current : pool[Random.Range(0, pool.Count)];
    }

    public void StateUPD(CardSO card)
    {
        drawCounts.TryGetValue(card, out int count);
        drawCounts[card] = count + 1;
    }
}
