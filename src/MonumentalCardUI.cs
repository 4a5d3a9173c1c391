/*
 * A CardUI subclass that adds no members, so it behaves exactly like CardUI.
 */
using DG.Tweening;
using UnityEngine;

public class MonumentalCardUI : CardUI
{
}
