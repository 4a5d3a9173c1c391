/*
 * Abstract base for card assets. It holds the shared art, label key and flags read by the hand UI
 * and card pools, plus an OnGetInHand event raised when the card is dealt. It also defines click,
 * reset and label hooks for subclasses to override.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.Events;

public abstract class Card : SerializedScriptableObject
{
    public Sprite ButtonImage;
    public String ButtonText;
    public bool IsSingleUse;
    public bool IsMonumental;
    public bool isCardTieToDistrict;
    public DistrictType districtType;
    public Sprite CardBackSprite;
    public Sprite CardFormSprite;

    public UnityEvent OnGetInHand = new UnityEvent();

    public abstract void OnClick(CardUI cardButton);

    public virtual void OnClick()
    {

    }

    public virtual void OnReset()
    {

    }

    /// <summary>
    /// By default the label is set once to empty. Subclasses instead keep the callback so they can
    /// update the label later.
    /// </summary>
    public virtual void SetTextAction(Action<string> textAction)
    {
        textAction.Invoke("");
    }
}
