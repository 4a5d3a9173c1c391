/*
 * Keeps the deck as DeckedCard slots and refills them from two pools: colonyCards for
 * district-tied cards and allCards for the rest. UpdateDeck has the EventHandler signature, so it
 * can be attached to an event. Each draw takes the front of a freshly weighted shuffle and removes
 * that card, so the pools shrink.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One instance of card in deck - with state (Available/Deleted)
/// </summary>
[Serializable]
public struct DeckedCard
{
    public Card card;
    public CardState state;
}

public class DeckManager : MonoBehaviour
{
    public StatsSO stats;
    CardController cardRndr;

    //colony
    public List<Card> colonyCards = new List<Card>();

    //rnd
    public List<Card> allCards = new List<Card>();
    public List<DeckedCard> deckedCards = new List<DeckedCard>();
    public List<Card> specialCards = new List<Card>();

    public Card currentCard;
    public Card deletedCard;

    //random weightned item order
    int RndOrder()
    {
        // Range(0, 1000) gives 0..999. Rolls 0-1 return 0 (0.2%), 2-9 return 2 (0.8%), 10-49
        // return 8 (4%), and the rest return 10 (95%). As a sort key, a low value puts a card near
        // the front.
        int rnd = UnityEngine.Random.Range(0, 1000);
        if (rnd < 2)
            return 0;

        if (rnd < 10)
            return 2;

        if (rnd < 50)
            return 8;

        if (rnd >= 50)
            return 10;

        return 10;
    }

    public void UpdateDeck(object sender, EventArgs args)
    {
        //check and sort by RndOrder
        for (int i = 0; i < deckedCards.Count; i++) { //remove all unactive and sets new
            if (deckedCards[i].card.isCardTieToDistrict) {//if card is cosmetic
                // Random.value breaks ties inside a bucket, so a card keyed 0.4 comes before one
                // keyed 10.9. If the pool is empty, indexing [0] throws.
                colonyCards = colonyCards.OrderBy(c => RndOrder() + UnityEngine.Random.value).ToList();

                Card cardToAdd = colonyCards[0]; //rnd card that tie to district
                // The counter decremented below follows the district of the outgoing card, not the
                // one drawn.
                colonyCards.RemoveAt(0); 
                //remove its card from suitable District
                if (deckedCards[i].card.districtType == DistrictType.Commerce)
                {
                    CardManager.commerceValueTieToDistrict -= 1;
                }
                if (deckedCards[i].card.districtType == DistrictType.Politic)
                {
                    CardManager.politicValueTieToDistrict -= 1;
                }
                if (deckedCards[i].card.districtType == DistrictType.Guild)
                {
                    CardManager.workersValueTieToDistrict -= 1;
                }
                if (deckedCards[i].card.districtType == DistrictType.Plant)
                {
                    CardManager.plantValueTieToDistrict -= 1;
                }
                if (deckedCards[i].card.districtType == DistrictType.Warehouse)
                {
                    CardManager.warehouseValueTieToDistrict -= 1;
                }

                // DeckedCard is a struct, so the slot is replaced as a whole; assigning a field of
                // deckedCards[i] in place would not compile.
                deckedCards[i] = new DeckedCard { card = cardToAdd, state = CardState.Active };
            } else if (i >= 3 && !deckedCards[i].card.isCardTieToDistrict)
            {
                allCards = allCards.OrderBy(c => RndOrder() + UnityEngine.Random.value).ToList();

                Card cardToAdd = allCards[0]; //rnd card that not tie to district
                allCards.RemoveAt(0);
                // In this branch the old card is never tied, so the state is always Active.
                deckedCards[i] = new DeckedCard { card=cardToAdd, state = !deckedCards[i].card.isCardTieToDistrict ? CardState.Active : CardState.Available };
            } else
            {
                // Only slots 0-2 holding untied cards reach here; they keep their card and become
                // Active.
                deckedCards[i] = new DeckedCard { card = deckedCards[i].card, state = !deckedCards[i].card.isCardTieToDistrict ? CardState.Active : CardState.Available };
            } // card with cosmetic chance stays as it is
        }
    }
}
