/*
 * Keeps a draw pile (deck) and a discard pile (release). Normal adds go to release, and once the
 * deck is empty GetNext moves all of release into the deck in random order before drawing the
 * first card. Save snapshots release, and Load restores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardPool
{
    public List<Card> GetDeck()
    {
        return deck;
    }

    public List<Card> GetRelease()
    {
        return release;
    }

    public Card GetNext()
    {
        // If both piles are empty, GetFirstFromDeck indexes an empty list and throws
        // ArgumentOutOfRangeException.
        if (deck.Count <= 0)
        {
            ReleaseToDeck();
        }

        return GetFirstFromDeck();
    }

    public void Add(Card card)
    {
        release.Add(card);
    }

    public void AddFirst(Card card)
    {
        deck.Insert(0, card);
    }

    internal void AddRandom(Card card)
    {
        // With 0 or 1 cards the new card is appended. Otherwise it goes at a random index from 1
        // to Count, never 0, so the next draw is unchanged; a deck of 3 gives index 1, 2 or 3.
        if (deck.Count <= 1)
        {
            deck.Add(card);
        } 
        else
        {
            deck.Insert(UnityEngine.Random.Range(1, deck.Count + 1), card);
        }
    }

    public void TryRemove(Card card)
    {
        // List.Remove drops only the first occurrence, so duplicate entries of the card stay.
        deck.Remove(card);
        release.Remove(card);
    }

    public void Save()
    {
        save = new List<Card>(release);
    }

    public void Load()
    {
        release.Clear();
        deck.Clear();
        release.AddRange(save);
    }

    private void ReleaseToDeck()
    {
        deck.Clear();
        // Sorting by fresh Guids yields a random order.
        deck.AddRange(release.OrderBy(a => Guid.NewGuid()));
        release.Clear();
    }

    private List<Card> deck = new List<Card>();

    private List<Card> release = new List<Card>();

    private List<Card> save = new List<Card>();

    public bool CardIsInPool(Card card)
    {
        return deck.Contains(card) || release.Contains(card);
    }

    private Card GetFirstFromDeck()
    {
        Card element = deck[0];

        deck.RemoveAt(0);

        return element;
    }

    internal void Reset()
    {
        deck.Clear();
        release.Clear();
        save.Clear();
    }
}
