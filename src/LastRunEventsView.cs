/*
 * Holds the events of the last run in a static list and replays them as a list of views. AddEvent
 * appends to the list from elsewhere. LastRunEventsViewRoutine slides the content in and reveals
 * one event every 0.3 s, cloning the first view when there are more events than views. It then
 * raises a button and waits for Continue to set the latch before sliding everything out. The list
 * is cleared when the routine ends, and the nested Mediator saves and restores it as
 * event/solution pairs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.Events;

public class LastRunEventsView : MonoBehaviour
{
    [SerializeField] Transform contentTransform;
    [SerializeField] Image stripes;
    [SerializeField] List<ShowedEventView> showedEventViews;
    [SerializeField] Transform buttonTransform;
    [SerializeField] ScrollRect scrollRect;

    /// <summary>
    /// Static, so it is shared by every instance and keeps its entries across scene loads until the
    /// routine clears it or Mediator.Set replaces it.
    /// </summary>
    static List<ShowedEvent> showedEvents = new List<ShowedEvent>();

    /// <summary>
    /// Set by Continue; the routine waits on it after all events are shown.
    /// </summary>
    bool latch;

    void Awake()
    {
        // All assigned views start hidden; the routine activates only as many as there are events.
        showedEventViews.ForEach(showedEvent => { showedEvent.gameObject.SetActive(false); });
    }

    public void Continue()
    {
        latch = true;
    }

    internal static void AddEvent(ShowedEvent showedEvent)
    {
        showedEvents.Add(showedEvent);
    }

    public IEnumerator LastRunEventsViewRoutine()
    {
        if (showedEvents.Count != 0)
        {
            contentTransform.DOLocalMoveY(0, 1);
            yield return new WaitForSeconds(1);

            for (int i = 0; i < showedEvents.Count; i++)
            {
                if (showedEventViews.Count <= i)
                {
                    // Clones view 0 into the same parent, so at least one view must be assigned.
                    // Clones are kept, so the list grows to the largest event count shown.
                    showedEventViews.Add(Instantiate(showedEventViews[0], showedEventViews[0].transform.parent));
                }
                showedEventViews[i].gameObject.SetActive(true);
                showedEventViews[i].ShowEvent(showedEvents[i]);

                // Sets the scroll to its bottom-left corner after each entry is added.
                scrollRect.normalizedPosition = Vector3.zero;
                yield return new WaitForSeconds(0.3f);
            }

            yield return new WaitForSeconds(2);
            buttonTransform.DOLocalMoveY(100, 1);
            yield return new WaitUntil(() => latch);
            buttonTransform.DOLocalMoveY(-200, 1);
            contentTransform.DOMoveY(-2000, 1);
            yield return new WaitForSeconds(1);
        }

        // Runs even when there were no events, so the panel always closes and the list is always
        // emptied.
        gameObject.SetActive(false);
        showedEvents.Clear();
    }

    public static ISaveLoaded GetSaveLoadedMediator()
    {
        return new Mediator();
    }

    private class Mediator : ISaveLoaded, ISimpleCollection<KeyValuePair<TextGameEvent, int>>
    {
        private static string name = "LastRunEventsView";

        public IEnumerable<SaveLoader> GetSaveLoaders()
        {
            // The save key is the mediator name followed by "TextGameEvent".
            yield return new SaveLoaderValue<TextGameEvent, int>(LastRunEventsView.Mediator.name + "TextGameEvent", this);
        }

        public void OnLoaded()
        {
        }

        public IEnumerable<KeyValuePair<TextGameEvent, int>> Get()
        {
            // Each ShowedEvent becomes an (Event, EventSolution) pair, in list order.
            return showedEvents.Select(e => new KeyValuePair<TextGameEvent, int>(e.Event, e.EventSolution));
        }

        public void Set(IEnumerable<KeyValuePair<TextGameEvent, int>> collection)
        {
            // Replaces the list rather than merging with it.
            LastRunEventsView.showedEvents.Clear();
            LastRunEventsView.showedEvents.AddRange(collection.Select(i => new ShowedEvent() { Event = i.Key, EventSolution = i.Value }));
        }
    }
}

public class ShowedEvent
{
    public TextGameEvent Event;
    public int EventSolution;
}
