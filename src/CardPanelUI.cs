/*
 * A hand panel of CardUI children that listens to a GameValue and, through PanelQueue, claims the
 * default slot at the matching value. The monumental panel claims it at the Evening value and the
 * base panel at any other value. When the monumental panel takes over, it redeals its cards.
 * PanelQueue receives callbacks to enable or disable the buttons and to hide the panel.
 */
using System;
using UnityEngine;

public class CardPanelUI : MonoBehaviour, IGameValueListener
{
    [SerializeField]
    private GameValue DataCubeCounter;

    [SerializeField]
    private bool IsMonumental;

    private PanelQueue panelQueue;

    private CardUI[] buttons;

    public void Call(GameValue dayIndex)
    {
        // The chained == evaluates ((int)value == (int)Evening) == IsMonumental. For example,
        // Evening with IsMonumental true gives true == true, while a non-Evening value matches
        // only the base panel.
        if ((int)dayIndex.Get() == (int)DayPhases.Evening == IsMonumental)
        {
            panelQueue.SetAsDefault();

            if (IsMonumental)
            {
                // Each slot returns its card to CardManager and draws a fresh one.
                ResetAllCard();
            }

        }
    }

    private void ResetAllCard()
    {
        foreach (var button in GetComponentsInChildren<CardUI>())
        {
            button.ResetCard();
        }
    }

    public void CheckCards(Card removedCard)
    {
        var pool = CardManager.GetBasePool();
        foreach (CardUI button in buttons)
        {
            // Only slots holding removedCard whose card no longer sits in the base pool's deck or
            // release are redealt. Replacements always come from the base pool.
            if (button.Card == removedCard && !pool.CardIsInPool(button.Card))
            {
                button.Card = CardManager.GetNext();
                button.Card.OnGetInHand?.Invoke();
            }
        }
    }

    void Awake()
    {
        panelQueue = gameObject.GetComponent<PanelQueue>();
        if (panelQueue == null)
        {
            panelQueue = gameObject.AddComponent<PanelQueue>();
        }
        panelQueue.DefaultSetEnable = SetPanelEnable;

        panelQueue.RemoveFromeDefault = RemoveFromeDefault;
        // Passing true includes inactive children, since the monumental panel is hidden in Start.
        buttons = GetComponentsInChildren<CardUI>(true);

        if (!IsMonumental)
        {
            // The base panel claims the default slot immediately; the monumental panel waits for
            // the Evening value.
            panelQueue.SetAsDefault();
        }
    }

    void Start()
    {
        DataCubeCounter.Subscribe(this);
        gameObject.SetActive(!IsMonumental);
    }

    private void OnDestroy()
    {
        DataCubeCounter.Unsubscribe(this);
    }

    private void RemoveFromeDefault()
    {
        gameObject.SetActive(false);
    }

    private void SetPanelEnable(bool active)
    {
        // The panel is shown only when enabling. Disabling leaves it visible but turns off each
        // button and calls its card's OnReset.
        if (active)
        {
            gameObject.SetActive(true);
        }
        foreach (CardUI button in buttons)
        {
            button.Enable(active);
        }
    }
}
