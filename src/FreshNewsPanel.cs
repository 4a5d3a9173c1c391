/*
 * Shows a batch of news items in the child NewsItemView slots, with item i going to slot i, and
 * fades the shown slots out on request. Slots start hidden and fully faded. Showing goes through a
 * PanelQueue with the last arrangement and frees the queue as soon as the slots are filled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FreshNewsPanel : MonoBehaviour
{
    private List<NewsItemView> newsItemViews = new List<NewsItemView>();

    private PanelQueue panelQueue;

    private void Awake()
    {
        newsItemViews = GetComponentsInChildren<NewsItemView>().ToList();

        newsItemViews.ForEach(view =>
        {
            view.Fade(0, 0, null);
            view.gameObject.SetActive(false);
        });

        panelQueue = gameObject.AddComponent<PanelQueue>();
    }

    public void TryShowNews(List<NewsItem> news)
    {
        // A batch that is empty or larger than the slot count is dropped whole rather than cut
        // down; for example, four items with three views shows nothing.
        if (news.Count > newsItemViews.Count) return;
        if (news.Count == 0) return;

        panelQueue.TryShow(() =>
        {
            ShowNews(news);
            panelQueue.FreeQueue();
        },arrangement:PanelQueue.Arrangement.last);
    }

    private void ShowNews(List<NewsItem> news)
    {
        for (int i = 0; i < news.Count; i++) 
        {
            // These are exact type checks, so a subclass of NewsItem other than EventNewsItem
            // matches neither branch and its slot stays hidden.
            if (news[i].GetType() == typeof(EventNewsItem)) 
            { 
                var eventNews = (EventNewsItem)news[i];

                newsItemViews[i].gameObject.SetActive(true);
                newsItemViews[i].ShowNews(eventNews);
                
                continue;
            }

            if (news[i].GetType() == typeof(NewsItem))
            {
                newsItemViews[i].gameObject.SetActive(true);
                newsItemViews[i].ShowNews(news[i]);
            }
        }        
    }

    public void HideNews()
    {
        foreach (NewsItemView newsView in newsItemViews)
        {
            if (newsView.gameObject.activeSelf == false) continue;

            newsView.Fade(0, 1, () => newsView.gameObject.SetActive(false));
        }
    }
}
