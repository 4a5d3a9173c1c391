/*
 * Saves and restores the player's cards by category (deck, release pile, hand) through a
 * save-loader mediator. On load it rebuilds the base card pool and assigns hand cards to CardUI
 * objects found in the scene. On save it collects the pool's deck and release lists, cards held in
 * UI slots, and cards queued through AddUiCard. The static uiCards list is shared between
 * AddUiCard and the mediator, and both Set and a full Get clear it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DeckSaver
{
    public enum CardSaveType
    {
        Deck, Release, Hand
    }
    /// <summary>
    /// Cards counted as in hand without sitting in a CardUI slot; the next full Get saves them as
    /// Hand.
    /// </summary>
    private static List<Card> uiCards = new List<Card>() 
    {
    };
    internal static void AddUiCard(Card card)
    {
        if (card == null)
        {
            return;
        }
        uiCards.Add(card);
    }
    internal static ISaveLoaded GetSaveLoadedMediator()
    {
        return new SaveLoadedMediator();
    }

    private class SaveLoadedMediator : ISaveLoaded, ISimpleCollection<KeyValuePair<Card, CardSaveType>>
    {
        private static string name = "BuildingProgresSaver";
        /// <summary>
        /// Last loaded collection, which Get returns unchanged while too few hand cards exist.
        /// </summary>
        private List<KeyValuePair<Card, CardSaveType>> innerSave = new List<KeyValuePair<Card, CardSaveType>>();
        public IEnumerable<SaveLoader> GetSaveLoaders()
        {
            yield return new SaveLoaderValue<Card, CardSaveType>(name + "DeckSaver", this);
        }

        public void OnLoaded()
        {
        }

        public void Set(IEnumerable<KeyValuePair<Card, CardSaveType>> collection)
        {
            // The queue is cleared even when the loaded collection is empty; in that case
            // innerSave keeps its previous contents.
            uiCards.Clear();
            if (collection.Count() <= 0)
            {
                return;
            }
            innerSave = collection.ToList();
            var cardUIs = GetCardUI();
            if (cardUIs.Length < 0)
            {
                return;
            }
            CardManager.Reset();
            var basePool = CardManager.GetBasePool();
            // FirstOrDefault yields null for a category with no entries, so emptyIterator stands
            // in to keep each loop valid.
            var cards = collection.GroupBy((cardType) => cardType.Value);
            var emptyIterator = Enumerable.Empty<KeyValuePair<Card, CardSaveType>>();
            foreach(var item in cards.FirstOrDefault((g) => g.Key == CardSaveType.Deck) ?? emptyIterator)
            {
                basePool.AddFirst(item.Key);
            }
            foreach (var item in cards.FirstOrDefault((g) => g.Key == CardSaveType.Release) ?? emptyIterator)
            {
                basePool.Add(item.Key);
            }
            var handCards = (cards.FirstOrDefault((g) => g.Key == CardSaveType.Hand) ?? emptyIterator).ToArray();
            // Hand cards fill slots in FindObjectsByType order, which is unsorted. Cards beyond
            // the slot count are dropped, and slots beyond the card count keep their current card.
            for (var i = 0; i < cardUIs.Length && i < handCards.Length; i++)
            {
                cardUIs[i].Card = handCards[i].Key;
            }
        }

        public IEnumerable<KeyValuePair<Card, CardSaveType>> Get()
        {
            var uiCardsArray = GetCardUI()
                .Where((ui) => ui.Card != null);
            
            // Fewer than three hand cards means the last loaded snapshot is saved instead. For
            // example, 2 filled slots and 0 queued cards give 2 < 3, so innerSave is returned.
            if (uiCardsArray.Count() + uiCards.Count < 3)
            {
                return innerSave;
            }
            var pool = CardManager.GetBasePool();
            var deck = pool.GetDeck().Select((c) => new KeyValuePair<Card, CardSaveType>(c, CardSaveType.Deck));
            var release = pool.GetRelease().Select((c) => new KeyValuePair<Card, CardSaveType>(c, CardSaveType.Release));
            var hands = uiCardsArray.Select((ui) => new KeyValuePair<Card, CardSaveType>(ui.Card, CardSaveType.Hand));
            // ToArray copies the queue at this line, so the Clear below does not empty what gets
            // saved.
            var uiCardList = uiCards.ToArray().Select((c) => new KeyValuePair<Card, CardSaveType>(c, CardSaveType.Hand));
            uiCards.Clear();
            // The sequence is lazy, so the pool's deck and release lists are read when the save
            // system enumerates it.
            return Enumerable.Empty<KeyValuePair<Card, CardSaveType>>()
                .Concat(deck)
                .Concat(release)
                .Concat(uiCardList)
                .Concat(hands);
        }

        private CardUI[] GetCardUI()
        {
            // Inactive slots are included, so hidden hand UI is still saved and restored.
            return UnityEngine.Object.FindObjectsByType<CardUI>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        }
    }
}
