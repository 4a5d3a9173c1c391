/*
 * Spawns one cheat card button per card in the Cards list under the holder transform, gives each
 * its card, and keeps the created buttons in a list.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class CheatMenuBuilding : SerializedMonoBehaviour
{
    [SerializeField] private CardUIForCheat _cardPrefab;
    [SerializeField] private Transform _cardHolder;
    public List<Card> Cards = new List<Card>();

    List<CardUIForCheat> _cards = new List<CardUIForCheat>();

    private void Start()
    {
        foreach (Card card in Cards)
        {
            var cardUIForCheat = Instantiate(_cardPrefab, _cardHolder);
            cardUIForCheat.GetCard(card);
            _cards.Add(cardUIForCheat);
        }
    }
}
