/*
 * Renders a news item as a rich-text description, a picture and a spendings panel, then fades them
 * in together. Both ShowNews overloads build the text from localized strings. As a side effect,
 * GetIncomeText clears the spendings panel and refills it from the item's AddValue effects. The
 * item's effects are activated and the income shown only after the fade finishes, so an effect
 * never applies before its card is fully visible.
 */
using System;
using System.Text;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;

public class NewsItemView : MonoBehaviour
{

    [SerializeField] private TextMeshProUGUI newsDescription;
    [SerializeField] private SpendingsView newsSpendings;
    [SerializeField] private Image bg;
    [SerializeField] private Image newsImage;
    [SerializeField] private Sprite defaultNewsSprite;
    void Start()
    {
       
    }

    /// <summary>
    /// Plain news uses the default picture, and its text is the localized item name followed by the
    /// income lines.
    /// </summary>
    public void ShowNews(NewsItem newsItem) 
    {
        newsImage.sprite = defaultNewsSprite;
        var builder = new System.Text.StringBuilder();
        builder.Append("<b>"); 
        builder.Append("</b>");
        // The item's asset name serves as its localization key.
        builder.AppendLine(UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString(newsItem.name));
        // This must run before the Fade callback, because it fills the spendings panel that
        // ShowIncome then displays.
        builder.AppendLine(GetIncomeText(newsItem));
        newsDescription.text = builder.ToString();
        Fade(1, 1,()=> {
            newsItem.ActivateEffects();
            newsSpendings.ShowIncome();
        });
    }

    /// <summary>
    /// Event news takes its picture and title from the parent event and shows the solution chosen
    /// by ChoiseIndex in a highlight colour. The whole block is wrapped in a single bold tag.
    /// </summary>
    public void ShowNews(EventNewsItem newsItem)
    {
        newsImage.sprite = newsItem.ParentGameEvent.EventSprite;
        var builder = new System.Text.StringBuilder();
        builder.Append("<b>");
        builder.AppendLine(UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString(newsItem.ParentGameEvent.TitleKey));
        builder.Append("<color=#F4C09D>");
        builder.AppendLine(UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString(newsItem.ParentGameEvent.TextGameEventSolutions[newsItem.ChoiseIndex].SolutionTextKey)); 
        builder.Append("</color>");
        builder.AppendLine(UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString(newsItem.name));
        // An EventNewsItem is accepted here, so it derives from NewsItem.
        builder.AppendLine(GetIncomeText(newsItem));
        builder.Append("</b>");
        newsDescription.text = builder.ToString();
        Fade(1, 1, () => {
            newsItem.ActivateEffects();
            newsSpendings.ShowIncome();
        });
    }

    /// <summary>
    /// Tweens the alpha of all four graphics over the same duration, so they finish together. The
    /// callback is attached only to the image tween, so it fires once. A target of 0 fades the card
    /// out.
    /// </summary>
    public void Fade(float targetAlphaValue, float duration, Action OnComplete = null)
    {
        newsDescription.DOFade(targetAlphaValue, duration);
        newsSpendings.DOFade(targetAlphaValue, duration);
        bg.DOFade(targetAlphaValue, duration);
        newsImage.DOFade(targetAlphaValue, duration).OnComplete(()=> {
            if (OnComplete != null) OnComplete();
        });
    }

    /// <summary>
    /// Starts with a blank line, then adds one line per fraction effect, showing only the direction
    /// of the change and not its amount.
    /// </summary>
    private string GetIncomeText(NewsItem newsItem) 
    {
        newsSpendings.ClearSpendings();
        var builder = new StringBuilder();
         
        builder.AppendLine();
        foreach (var effect in newsItem.NewsEffects)
        {
            // This is an exact type match, so subclasses of AddValue are skipped.
            if (effect.GetType() == typeof(AddValue))
            {
                var value = (AddValue)effect;
                // Zero counts as a loss: a value of 0 shows "-".
                var plus = value.GetValue() > 0 ? "+" : "-";
                // Every listed fraction name produces the same line. For example, a positive
                // effect on "Crime" gives the localized FractionPower text, then ": +", then the
                // TextMeshPro sprite tag named Crime. Any other name adds no line.
                switch (value.GetGameValue().name) {
                    case "Bus" :
                        builder.AppendLine( UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + plus + "<sprite name="+ value.GetGameValue().name + ">");
                        break;
                    case "Work":
                        builder.AppendLine(UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + plus + "<sprite name=" + value.GetGameValue().name + ">");
                        break;
                    case "Crime":
                        builder.AppendLine(UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + plus + "<sprite name=" + value.GetGameValue().name + ">");
                        break;
                    case "Gover":
                        builder.AppendLine(UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + plus + "<sprite name=" + value.GetGameValue().name + ">"); 
                        break;
                    case "Elite":
                        builder.AppendLine(UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + plus + "<sprite name=" + value.GetGameValue().name + ">");
                        break;
                    case "Robot":
                        builder.AppendLine(UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + plus + "<sprite name=" + value.GetGameValue().name + ">");
                        break;
                    case "Cyber":
                        builder.AppendLine(UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + plus + "<sprite name=" + value.GetGameValue().name + ">");
                        break;
                    case "Super":
                        builder.AppendLine(UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString("FractionPower") + ": " + plus + "<sprite name=" + value.GetGameValue().name + ">");
                        break;
                }
                // Effects on game values whose names contain "Spending" are sent to the spendings
                // panel instead.
                if (value.GetGameValue().name.Contains("Spending")) {
                    newsSpendings.AddSpendings(value);
                }
            }
        }
        return builder.ToString();
    }
}
