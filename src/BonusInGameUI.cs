/*
 * Shows a modal panel of choosable bonuses, built from either bonus assets or cards, and hides it
 * once the player picks one. Each public ShowBonuses call hands its work to a PanelQueue. That
 * work sets the localized title, fades in the shade and spawns one prefab instance per item. A
 * pick hides every spawned option and then runs the caller's callback. After 0.7 seconds the
 * instances are destroyed, the shade stops blocking input and the queue is released.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;


public class BonusInGameUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one stored here.
    /// </summary>
    public static BonusInGameUI Instance;

    [SerializeField] private ChoosableBonusUI choosableBonusPrefab;
    [SerializeField] private ChoosableBonusUI choosableCardBonusPrefab;
    [SerializeField] private Transform bonusRootTransform;
    
    /// <summary>
    /// Shade image on this object. Its raycastTarget is on only while a panel is shown, so clicks
    /// behind the panel are blocked.
    /// </summary>
    private Image shadeImage;

    private TMPro.TextMeshProUGUI shadeText;

    /// <summary>
    /// Options spawned for the current panel; the list is emptied in DelayedFreeQueue after they
    /// are hidden.
    /// </summary>
    private List<ChoosableBonusUI> currentBonuses = new List<ChoosableBonusUI>();

    private PanelQueue panelQueue;

    private void Awake()
    {
        // Each ShowBonuses call passes its work to this queue, and DelayedFreeQueue calls
        // FreeQueue once a panel is gone.
        panelQueue = gameObject.AddComponent<PanelQueue>();
        Instance = this;
    }

    private void Start()
    {
        shadeImage = GetComponent<Image>();
        // Input passes through the shade until a panel is actually shown.
        shadeImage.raycastTarget = false;
        shadeText = GetComponentInChildren<TMPro.TextMeshProUGUI>();
        shadeText.raycastTarget = false;
    }

    /// <summary>
    /// show bonus panel
    /// </summary>
    /// <param name="bonusAssets">bonuses</param>
    /// <param name="onHideBonuses">after bonus choose</param>
    public void ShowBonuses(IEnumerable<BonusAsset> bonusAssets, System.Action onHideBonuses)
    {
        panelQueue.TryShow(() =>
        {
            // Overloads without a titleStringKey use this fixed title key.
            shadeText.text = LocalizationSettings.StringDatabase.GetLocalizedString("Upgrade");
            RealShowBonuses(bonusAssets, onHideBonuses);
        });
    }
    
    /// <summary>
    /// show bonus panel
    /// </summary>
    /// <param name="cards">bonuses</param>
    /// <param name="onHideBonuses">after bonus choose</param>
    public void ShowBonuses(IEnumerable<Card> cards, System.Action onHideBonuses)
    {
        panelQueue.TryShow(() =>
        {
            shadeText.text = LocalizationSettings.StringDatabase.GetLocalizedString("Upgrade");
            RealShowBonuses(cards, onHideBonuses);
        });
    }

    /// <summary>
    /// show bonus panel
    /// </summary>
    /// <param name="bonusAssets">bonuses</param>
    /// <param name="onHideBonuses">after bonus choose</param>
    /// <param name="titleStringKey">localization key of the title</param>
    public void ShowBonuses(IEnumerable<BonusAsset> bonusAssets, System.Action onHideBonuses, string titleStringKey)
    {
        panelQueue.TryShow(() =>
        {
            shadeText.text = LocalizationSettings.StringDatabase.GetLocalizedString(titleStringKey);
            RealShowBonuses(bonusAssets, onHideBonuses);
        });
    }
    
    /// <summary>
    /// show bonus panel
    /// </summary>
    /// <param name="cards">bonuses</param>
    /// <param name="onHideBonuses">after bonus choose</param>
    /// <param name="titleStringKey">localization key of the title</param>
    public void ShowBonuses(IEnumerable<Card> cards, System.Action onHideBonuses, string titleStringKey)
    {
        panelQueue.TryShow(() =>
        {
            shadeText.text = LocalizationSettings.StringDatabase.GetLocalizedString(titleStringKey);
            RealShowBonuses(cards, onHideBonuses);
        });
    }

    //show upgrades animation
    private void RealShowBonuses(IEnumerable<Card> cards, System.Action onHideBonuses)
    {
        SoundController.UpgradeSfx();
        gameObject.SetActive(true);
        shadeImage.raycastTarget = true;
        // Both fade to half opacity over one second; HideBonuses fades them back to zero.
        shadeImage.DOFade(0.5f, 1f);
        shadeText.DOFade(0.5f, 1f);
        foreach (Card card in cards)
        {
            var bonusUI = Instantiate(choosableCardBonusPrefab,
                    bonusRootTransform);

            currentBonuses.Add(bonusUI);
            // Each option's callback captures its own bonusUI, so HideBonuses knows which option
            // was picked; the caller's callback runs after hiding has begun.
            bonusUI.ShowBonus(card, () =>
            {
                HideBonuses(bonusUI);
                onHideBonuses?.Invoke();
            });
        }
    }

    private void RealShowBonuses(IEnumerable<BonusAsset> bonusAssets, System.Action onHideBonuses)
    {
        SoundController.UpgradeSfx();
        gameObject.SetActive(true);
        shadeImage.raycastTarget = true;
        shadeImage.DOFade(0.5f, 1f);
        shadeText.DOFade(0.5f, 1f);
        foreach (BonusAsset bonusAsset in bonusAssets)
        {
            var bonusUI = Instantiate(choosableBonusPrefab,
                    bonusRootTransform);

            currentBonuses.Add(bonusUI);
            bonusUI.ShowBonus(bonusAsset, () =>
            {
                HideBonuses(bonusUI);
                onHideBonuses?.Invoke();
            });
        }
        
        //обработка для спец способностей, чтобы они всегда показывались под основной
        if (bonusRootTransform.childCount  == 4)
        {
            bonusRootTransform.GetChild(1).SetAsFirstSibling();
            bonusRootTransform.GetChild(2).SetAsFirstSibling();
        }
    }
    
    // hide upgrades animation
    private void HideBonuses(ChoosableBonusUI activeBonus)
    {
        // A sibling named Tutorial, if present, is hidden as soon as an option is picked.
        Transform tutorial = bonusRootTransform.parent.Find("Tutorial");
        if (tutorial) tutorial.gameObject.SetActive(false);
        shadeText.DOFade(0, 0.5f);
        shadeImage.DOFade(0, 0.6f).OnComplete(() =>
        {
        });
        // The cleanup coroutine runs on the first MonoBehaviour of the parent, so it depends on
        // that object staying active.
        transform.parent.GetComponent<MonoBehaviour>().StartCoroutine(DelayedFreeQueue());

        foreach (ChoosableBonusUI bonus in currentBonuses)
        {
            // Only the picked option receives true.
            bonus.HideBonus(bonus == activeBonus);
        }
    }

    IEnumerator DelayedFreeQueue()
    {
        // 0.7 s outlasts the 0.6 s shade fade, so cleanup follows the fade-out.
        yield return new WaitForSeconds(0.7f);
        currentBonuses.ForEach(b => Destroy(b.gameObject));
        currentBonuses.Clear();
        shadeImage.raycastTarget = false;
        // Released last, after the old options are destroyed and the list is cleared, so the next
        // panel starts from an empty list.
        panelQueue.FreeQueue();
    }
}
