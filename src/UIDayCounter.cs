/*
 * Runs a ten-day cycle off dayCounter. On each change it calls the handler for the day number
 * modulo 10, then fills the day icons up to the current day. Day 0 of a cycle counts a week, days
 * 3, 6 and 9 show fresh news, and day 5 plays a random text event. Every tenth day also unloads
 * unused assets and saves the profile outside the tutorial scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIDayCounter : MonoBehaviour, IGameValueListener
{
    [SerializeField] private List<Image> dayImages;
    [SerializeField] private ContextKey endOfWeekContextKey;
    [SerializeField] private GameValue dayCounter;
    [SerializeField] private GameValue weekCounter;

	[SerializeField] private DecreaseSpendings decreaseSpendings;

    private System.Action[] weekAction;
    private bool canReset;

    void Start()
    {
        // Indexed by dayCount % 10, so this array needs one handler for each remainder 0 to 9, in
        // order.
        weekAction = new System.Action[]
        {
	        On0day, On1day, On2day, On3day, On4day,
	        On5day, On6day, On7day, On8day, On9day,
	    };

        dayCounter.Subscribe(this);
        weekCounter.Set(0);
    }

    private void CheckDayCount()
    {
        var dayCount = (int)dayCounter.Get();

        // Day 0 triggers nothing, so no week is counted before the first day passes.
        if (dayCount == 0) return;

        weekAction[dayCount % 10].Invoke();
        if (dayCount % 10 == 0)
        {
            Resources.UnloadUnusedAssets();
            if (SceneManager.GetActiveScene().name != "TutorialScene")
            {
                ProfileManager.Save();
            }
        }

        OnEveryDay(dayCount);
    }

    public void ResetWeek()
    {
        // canReset is set only by On0day, so the icons clear on the day after a cycle ends and not
        // on the very first day.
        if (!canReset)
            return;

        canReset = false;
        foreach (var dayImage in dayImages)
        {
            dayImage.gameObject.SetActive(false);
            dayImage.fillAmount = 0f;
        }
    }

    public void Call(GameValue gameValue)
    {
        CheckDayCount();
    }

    private void OnDestroy()
    {
        dayCounter.Unsubscribe(this);
    }

    private void OnEveryDay(int dayCount)
    {
        // Day 10 gives index 9, so icons 0 to 8 are filled at once and icon 9 animates. Day 11
        // gives index 0, drawn after On1day has cleared the row. dayImages therefore needs ten
        // entries.
        var index = (dayCount - 1) % 10;

        if (index > 0)
        {
            for (int i = 0; i < index; i++)
            {
                dayImages[i].gameObject.SetActive(true);
                dayImages[i].fillAmount = 1;
            }
        }

        var dayImage = dayImages[index];
        dayImage.gameObject.SetActive(true);
        dayImage.DOFillAmount(1, 1);
    }

    private void On0day()
    {
        canReset = true;
        NewsController.Instance.HideFreshNews();
        weekCounter.Add(1);
    }
    private void On1day()
    {
        ResetWeek();
	    // weekCounter stays 0 until day 10, so spendings are first cut on day 11.
	    if (weekCounter.Get() > 0)
	    {
		    decreaseSpendings.DecreaseSpendingsNow();
	    }
    }

    private void On2day()
    {
        NewsController.Instance.HideFreshNews();
    }

    private void On3day()
    {
        NewsController.Instance.ShowFreshNews(3);
    }

    private void On4day()
    {
        NewsController.Instance.HideFreshNews();
    }

    private void On5day()
    {
        TextGameEventController.Instance.PlayRandomEvent();
    }

    private void On6day()
    {
        NewsController.Instance.ShowFreshNews(3);
    }

    private void On7day()
    {
        NewsController.Instance.HideFreshNews();
    }

    private void On8day()
    {
    }

    private void On9day()
    {
        NewsController.Instance.ShowFreshNews(3);
    }

}
