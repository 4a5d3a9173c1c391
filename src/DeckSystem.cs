/*
 * Holds deck settings and the deleted-card list behind a static Instance, and invokes
 * deckChangesReflected once in Start. Instance stays null for code that reads it before Start,
 * such as in Awake.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeckSystem : MonoBehaviour
{
    public static DeckSystem Instance;

    public event EventHandler OnStatusChanged;
    public DeckProfile baseDeck;

    public HardEvent deckChangesReflected;

    public List<Card> cardsDeleted = new List<Card>();

    private void Start()
    {
        Instance = this;
        deckChangesReflected.Invoke();
    }
}
