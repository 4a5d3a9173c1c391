/*
 * Keyboard debug shortcuts for a level. Number keys change the listed GameValues, and V, B, N and
 * M hand their card lists to CardManager.AddFirst. G to L force-complete the current task of the
 * first five task lines when that line is active, and Y fires text events in turn. Start must run
 * before Update, because it builds the key list that Update reads.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class LevelCheats : MonoBehaviour
{
    [SerializeField]
    private List<GameValue> gameValues;
    [SerializeField]
    private List<TaskLine> taskLines;
    [SerializeField]
    private List<Card> VCards;
    [SerializeField]
    private List<Card> BCards;
    [SerializeField]
    private List<Card> NCards;
    [SerializeField]
    private List<Card> MCards;
    [SerializeField]
    private List<TextGameEvent> events;
    private int eventsIndex;

    private List<KeyCode> keyCods;
    private void Start()
    {
        // Keys are assigned in list order starting at Alpha1, one for each GameValue, so the third
        // value gets Alpha3.
        keyCods = new List<KeyCode>();
        var value = KeyCode.Alpha1;
        foreach (var v in gameValues)
        {
            keyCods.Add(value);
            value = Next(value);
        }
    }

    KeyCode Next(KeyCode value)
    {
        return (KeyCode)((int)value + 1);
    }

    private void Update()
    {
        for (int i = 0; i < keyCods.Count; i++)
        {
            var targetValue = 0;
            // The first four values change by 100 and the rest by 1, and holding Left Shift
            // subtracts: Shift+Alpha2 takes 100, and Shift+Alpha5 takes 1.
            if (i>3)
                targetValue = 1;
            else
                targetValue = 100;
            if (Input.GetKeyDown(keyCods[i]))
            {
                gameValues[i].Add(Input.GetKey(KeyCode.LeftShift) ? -targetValue : targetValue);
            }
        }

        if (Input.GetKeyDown(KeyCode.V))
        {
            VCards.ForEach(c => CardManager.AddFirst(c));
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            BCards.ForEach(c => CardManager.AddFirst(c));
        }

        if (Input.GetKeyDown(KeyCode.N))
        {
            NCards.ForEach(c => CardManager.AddFirst(c));
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            MCards.ForEach(c => CardManager.AddFirst(c));
        }

        if (Input.GetKeyDown(KeyCode.G))
        {
            // The ?. skips ForceComplete when the line has no current task.
            if(TaskManager.IsTaskLineActive(taskLines[0]))
                taskLines[0].GetCurrentTask()?.ForceComplete();
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            if (TaskManager.IsTaskLineActive(taskLines[1]))
                taskLines[1].GetCurrentTask()?.ForceComplete();
        }

        if (Input.GetKeyDown(KeyCode.J))
        {
            if (TaskManager.IsTaskLineActive(taskLines[2]))
                taskLines[2].GetCurrentTask()?.ForceComplete();
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            if (TaskManager.IsTaskLineActive(taskLines[3]))
                taskLines[3].GetCurrentTask()?.ForceComplete();
        }

        if (Input.GetKeyDown(KeyCode.L))
        {
            if (TaskManager.IsTaskLineActive(taskLines[4]))
                taskLines[4].GetCurrentTask()?.ForceComplete();
        }

        if (Input.GetKeyDown(KeyCode.Y))
        {
            // The index wraps to zero after the last event, so repeated presses cycle through the
            // list.
            if (eventsIndex >= events.Count)
            {
                eventsIndex = 0;
            }
            events[eventsIndex].Activate();
            eventsIndex++;
        }
    }
}
