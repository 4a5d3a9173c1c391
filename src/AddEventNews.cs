/*
 * Puts the news item into NewsController's event news pool; does nothing if the controller
 * instance or the item is null.
 */
using UnityEngine;

public class AddEventNews : EventResult
{
    [SerializeField]
    public EventNewsItem newsItem;
    public override void Activate()
    {
        if (NewsController.Instance == null || newsItem == null) return;
        NewsController.Instance.AddEventNewsToPool(newsItem);
    }
}
