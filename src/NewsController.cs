/*
 * Picks the news the player sees and hands it to a FreshNewsPanel. Event news waits in a pool with
 * one latency counter per item. Each ShowFreshNews call counts every latency down, moves ripe
 * items into a temporary pool, and draws up to count of them by weighted chance. It then tops the
 * list up to three items with queued quest news. Chances are text expressions whose status names
 * are replaced with current GameValue numbers and then evaluated by DataTable.Compute.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UnityEngine;

public class NewsController : MonoBehaviour
{
    public static NewsController Instance { get; private set; }

    [SerializeField] private List<NewsItem> defaultNewsPool = new List<NewsItem>();
    private List<NewsItem> defaultNewsGarveyard = new List<NewsItem>();
    [SerializeField] private FreshNewsPanel freshNewsPanel;
    private List<NewsItem> questNewsItems = new List<NewsItem>();
    private List<EventNewsItem> eventNewsItems = new List<EventNewsItem>();
    /// <summary>
    /// This list runs parallel to eventNewsItems: entry i is the remaining latency of item i, so
    /// the two lists must always be added to and removed from together.
    /// </summary>
    private List<int> eventNewsLatencies = new List<int>();
    private List<NewsItem> showedNews = new List<NewsItem>();
    private List<GameValue> statuses = new List<GameValue>();

    private void Awake()
    {
        Instance = this;

        // Each loaded asset's name is the token that chance expressions replace with its value.
        statuses = Resources.LoadAll<GameValue>("GameValues/LevelValues/Statuses").ToList();
    }

    public void AddQuestNews(NewsItem item)
    {
        questNewsItems.Add(item);
    }

    public void AddEventNewsToPool(EventNewsItem item)
    {
        eventNewsItems.Add(item);
        eventNewsLatencies.Add(item.Latency);
    }

    public void ShowNews(List<NewsItem> newsList)
    {
        freshNewsPanel.TryShowNews(newsList);
    }

    public void ShowFreshNews(int count)
    {
        // This returns before anything else, so while the default pool is empty, latencies do not
        // count down and quest news is not shown.
        if (defaultNewsPool.Count == 0) return;

        List<NewsItem> newsList = GenerateNewsList(count);
        TryAddQuestNews(ref newsList);
        freshNewsPanel.TryShowNews(newsList);
    }

    private List<NewsItem> GenerateNewsList(int count) 
    {
        List<NewsItem> news = new List<NewsItem>();
        List<EventNewsItem> currentEventNewsPool = new List<EventNewsItem>(); 

        // For example, an item added with Latency 1 drops to 0 on the next call and can be drawn
        // at once, while Latency 3 becomes ripe on the third call.
        for (int i = 0; i < eventNewsLatencies.Count; i++)
        {
            eventNewsLatencies[i]--;
        }

        for (int i = 0; i < eventNewsLatencies.Count; i++)
        {
            if (eventNewsLatencies[i] <= 0)
            {
                // Ripe items leave the persistent pool here, so any that are not drawn below are
                // gone after this call.
                currentEventNewsPool.Add(eventNewsItems[i]);  
                eventNewsItems.RemoveAt(i); 
                eventNewsLatencies.RemoveAt(i);
                i--;
            }
        }

        if (currentEventNewsPool.Count == 0) return news;

        for (int i = 0; i < count; i++)
        {
            news.Add(GetRadomEventNewsFromPool(ref currentEventNewsPool));
        }

        // A draw returns null once the pool is used up or every remaining chance is zero, so the
        // list may hold fewer than count items.
        news.RemoveAll(n => n == null);

        return news;
    }

    private EventNewsItem GetRadomEventNewsFromPool(ref List<EventNewsItem> currentPool)
    {
        List<float> chances = new List<float>();
        float summSum = 0;
        DataTable table = new DataTable();

        foreach (var item in currentPool)
        {
            string chance = item.ChanceString;
            // Numbers are written with the invariant culture so Compute sees a dot as the decimal
            // separator. For example, with a status X at 4, "X*0.5" becomes "4*0.5" and computes
            // to 2.
            statuses.ForEach(s => chance = chance.Replace(s.name, s.Get().ToString(System.Globalization.CultureInfo.InvariantCulture)));
            chance = chance.Replace("\r", "");

            float chancesValue = float.Parse(table.Compute(chance, "").ToString());
            chancesValue = Mathf.Max(0, chancesValue);

            chances.Add(chancesValue);
            summSum += chancesValue;
        }

        if (summSum <= 0) return null;

        // This is a roulette pick. With chances 1 and 3 and a draw of 2.5, subtracting 1 leaves
        // 1.5 and subtracting 3 leaves -1.5, so the second item is chosen.
        float randomChance = UnityEngine.Random.Range(0f, summSum);

        for (int i = 0; i < chances.Count; i++)
        {
            randomChance -= chances[i];
            if (randomChance <= 0)
            {
                var selectedNews = currentPool[i];
                // The pool is shared by reference across the draws of one batch, so removing every
                // item with the same ParentGameEvent allows at most one item per event in a batch.
                currentPool.RemoveAll(n => n.ParentGameEvent == selectedNews.ParentGameEvent);

                return selectedNews;
            }
        }

        return null;
    }

    public void HideFreshNews()
    {
        freshNewsPanel.HideNews();
    }

    private void TryAddQuestNews(ref List<NewsItem> news)
    {
        // Quest news fills the list up to three items, oldest first, and a list that already has
        // three or more gets none.
        while (news.Count < 3) {
            if (questNewsItems.Count == 0) return;
            
            news.Add(questNewsItems[0]);
            questNewsItems.RemoveAt(0);
        }
    }

    private NewsItem GetRandomDefaultNews() 
    {
        List<float> chances = new List<float>();
        float summSum = 0;
        DataTable table = new DataTable();

        foreach (var item in defaultNewsPool)
        {
            string chance = item.ChanceString;
            statuses.ForEach(s => chance = chance.Replace(s.name, s.Get().ToString(System.Globalization.CultureInfo.InvariantCulture)));
            chance = chance.Replace("\r", "");

            float chancesValue = float.Parse(table.Compute(chance, "").ToString());
            if (chancesValue < 0) chancesValue = 0;

            chances.Add(chancesValue);
            summSum += chancesValue;
        }

        if (summSum <= 0) 
        {
            defaultNewsGarveyard.ForEach(e => defaultNewsPool.Add(e));
            defaultNewsGarveyard.Clear();
            return defaultNewsPool[0];
        }

        float randomChance = UnityEngine.Random.Range(0f, summSum);

        int index = 0;

        for (int i = 0; i < chances.Count; i++)
        {
            randomChance -= chances[i];
            if (randomChance <= 0)
            {
                index = i;
                break;
            }
        }

        return defaultNewsPool[index];
    }
}
