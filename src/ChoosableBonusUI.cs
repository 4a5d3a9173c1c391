/*
 * A choosable bonus card in the UI. It shows a bonus asset or a card, runs a callback and applies
 * its effect when pressed, lifts on hover, and fades out when hidden. For bonus assets it also
 * shows one spending badge, taken from the asset's activation results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;


public class ChoosableBonusUI : BonusUI, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Invoked on press before the bonus or card is applied.
    /// </summary>
    private Action onBonusActivated;

    public void ShowBonus(BonusAsset bonus, Action onBonusActivatedAction)
    {
        ShowBonus(bonus);
        onBonusActivated = onBonusActivatedAction;
        // Every spending badge starts hidden. At most one is shown again below.
        spendings.ForEach(s => s.transform.parent.gameObject.SetActive(false));
        foreach (EventResult a in bonus.OnBonusActivated.GetEventResults())
        {
            if (a is AddValue)
            {
                AddValue value = a as AddValue;
                // Clears all badge texts each time an AddValue result is met, before checking
                // whether it names a spending.
                spendings.ForEach(s => s.text = "");
                // Game value names are matched by substring. Government, Elite, Business and Work
                // map to badges 0 to 3, and the break keeps only the first matching result.
                if (value.GetGameValue().name.Contains("Spending"))
                {
                    if (value.GetGameValue().name.Contains("Government"))
                    {
                        spendings[0].transform.parent.gameObject.SetActive(true);
                        // Positive values get a "+" prefix, negative values already carry "-" from
                        // ToString, and zero shows as "0". For example, 5 shows "+5" and -3 shows
                        // "-3".
                        if (value.GetValue() > 0) spendings[0].text = "+";
                        spendings[0].text += value.GetValue().ToString();
                        break;
                    }
                    else if (value.GetGameValue().name.Contains("Elite"))
                    {
                        spendings[1].transform.parent.gameObject.SetActive(true);
                        if (value.GetValue() > 0) spendings[1].text = "+";
                        spendings[1].text += value.GetValue().ToString();
                        break;
                    }
                    else if (value.GetGameValue().name.Contains("Business"))
                    {
                        spendings[2].transform.parent.gameObject.SetActive(true);
                        if (value.GetValue() > 0) spendings[2].text = "+";
                        spendings[2].text += value.GetValue().ToString();
                        break;
                    }
                    else if (value.GetGameValue().name.Contains("Work"))
                    {
                        spendings[3].transform.parent.gameObject.SetActive(true);
                        if (value.GetValue() > 0) spendings[3].text = "+";
                        spendings[3].text += value.GetValue().ToString();
                        break;
                    }
                }
            }
        }

        // Forces layout to be applied before the resting height is recorded for the hover tweens.
        Canvas.ForceUpdateCanvases();
        startYPos = transform.position.y;
    }

    public void ShowBonus(Card card, Action onBonusActivatedAction)
    {
        ShowBonus(card);
        onBonusActivated = onBonusActivatedAction;
        spendings.ForEach(s => s.transform.parent.gameObject.SetActive(false));
    }

    private bool isUsable = true;
    public void OnPointerDown(PointerEventData eventData)
    {
        // isUsable is cleared by HideBonus, so a hidden choice cannot be pressed again.
        if (!isUsable)
            return;

        if (!isReadyToInterract)
            return;

        onBonusActivated?.Invoke();

        if (bonusAsset != null)
        {
            bonusAsset.Activate();
        }

        if (card != null)
        {
            // In the tutorial scene the card is appended. Elsewhere it is put first in
            // CardManager.
            if(SceneManager.GetActiveScene().name == "TutorialScene")
            {
                CardManager.Add(card);
            }
            else
            {
                CardManager.AddFirst(card);
            }
        }
    }

    [SerializeField] private List<TextMeshProUGUI> spendings = new List<TextMeshProUGUI>();
    private bool firstMove = true;

    public void HideBonus(bool IsActivated)
    {
        isUsable = false;

        if (IsActivated)
        {
            // Kills any hover tween so the 150 unit float-up is not overridden.
            transform.DOKill();
            transform.DOMoveY(transform.position.y + 150, 0.5f);
        }

        foreach (Image image in GetComponentsInChildren<Image>())
            image.DOFade(0, 0.5f);

        bonusDescriptionText.DOFade(0, 0.5f);
        bonusTitleText.DOFade(0, 0.5f);

        // Disables this component at the end of hiding.
        enabled = false;
    }

    [SerializeField] private Image coliderImage;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!isReadyToInterract)
            return;

        coliderImage.gameObject.SetActive(true);
        // Killing the running tween before each move keeps hover-in and hover-out from stacking.
        // The lift is 40 units above the recorded resting height.
        transform.DOKill();
        transform.DOMoveY(startYPos + 40, 0.5f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isReadyToInterract)
            return;

        coliderImage.gameObject.SetActive(false);
        transform.DOKill();
        transform.DOMoveY(startYPos, 0.5f);
    }
}
