/*
 * A news asset tied to one choice of a text game event; Latency is the number of news generations
 * before it can be drawn.
 */
using UnityEngine;

[CreateAssetMenu]
public class EventNewsItem : NewsItem
{
    public TextGameEvent ParentGameEvent;
    public int ChoiseIndex;
    public int Latency = 1;
}
