/*
 * Adds the item to NewsController's quest news; does nothing if the controller instance or the
 * item is null.
 */
using UnityEngine;

public class AddQuestNews : EventResult
{
    [SerializeField]
    public NewsItem newsItem;
    public override void Activate()
    {
        if (NewsController.Instance == null || newsItem == null) return;
        NewsController.Instance.AddQuestNews(newsItem);
    }
}
