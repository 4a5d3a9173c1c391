/*
 * Static front over two CardPools, one for monumental cards and one for all others. Each add
 * routes the card by IsMonumental and skips cards that BonusPersonGenerator.IsCardToPerson claims.
 * Drawing, saving, restoring and clearing are delegated to the pools, whose state is shared by all
 * callers until Reset.
 */
using UnityEngine;

public class CardManager
{
    private static CardPool basePool = new CardPool();
    private static CardPool monumentalPool = new CardPool();
    public static int commerceValueTieToDistrict, politicValueTieToDistrict, workersValueTieToDistrict, plantValueTieToDistrict, warehouseValueTieToDistrict;

    public static void Add(Card card)
    {
        CardPool pool = card.IsMonumental ? monumentalPool : basePool;

        // Cards claimed by IsCardToPerson are left out of every pool.
        if (!BonusPersonGenerator.IsCardToPerson(card))
        {
            pool.Add(card);
        }
    }

    public static void AddFirst(Card card)
    {
        CardPool pool = card.IsMonumental ? monumentalPool : basePool;

        if (!BonusPersonGenerator.IsCardToPerson(card))
        {
            pool.AddFirst(card);
        }
    }

    internal static void AddRandom(Card card)
    {
        CardPool pool = card.IsMonumental ? monumentalPool : basePool;

        if (!BonusPersonGenerator.IsCardToPerson(card))
        {
            pool.AddRandom(card);
        }
    }

    public static void SetCurrentStateAsDefault()
    {
        // Each pool snapshots only its release list, not the cards currently in its deck.
        basePool.Save();
        monumentalPool.Save();
    }

    public static void RestoreDefaultState(bool restoreBase, bool restoreMonumental)
    {
        if (restoreBase)
        {
            // Load empties both lists and refills release from the snapshot, so the next draw
            // reshuffles it into the deck.
            basePool.Load();
        }

        if (restoreMonumental)
        {
            monumentalPool.Load();
        }
    }

    public static void RemoveCard(Card card)
    {
        // The card is removed from both pools because it could sit in either one.
        basePool.TryRemove(card);
        monumentalPool.TryRemove(card);
    }

    /// <summary>
    /// Draws only from the base pool; monumental cards come from GetMonumentalNext.
    /// </summary>
    public static Card GetNext()
    {
        return basePool.GetNext();
    }

    public static Card GetMonumentalNext()
    {
        return monumentalPool.GetNext();
    }

    public static CardPool GetBasePool()
    {
        return basePool;
    }

    public static void Reset()
    {
        basePool.Reset();
        monumentalPool.Reset();
    }
}
