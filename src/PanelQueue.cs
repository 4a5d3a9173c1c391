/*
 * Serializes full-screen panels: every PanelQueue shares one static request list, one current
 * panel and one default panel. TryShow records a request and, if only the default is showing,
 * waits two frames, hides the default and runs the highest-priority request. The shown panel must
 * call FreeQueue when done, which runs the next request or restores the default.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class PanelQueue : MonoBehaviour
{
    public Action<bool> DefaultSetEnable = (v) => { };
    public Action RemoveFromeDefault = () => { };

    private static List<Request> requesteQueue = new List<Request>();
    private static PanelQueue curentPanel = null;
    private static PanelQueue defaultPanel = null;
    public static bool LevelLoad = false;

    public enum Arrangement { first, last }

    public void TryShow(Action activate, int priority = 0, Arrangement arrangement = Arrangement.first)
    {
        if (LevelLoad)
            return;
        // Ties in TryActivateNext go to the later element. So Arrangement.first, appended at the
        // end, is served before equal-priority requests already waiting, and Arrangement.last, put
        // at the front, after them.
        requesteQueue.Insert(arrangement == Arrangement.last ? 0 : requesteQueue.Count, new Request() { Action = activate, Requstor = this, Priority = priority });
        Debug.Log("Add to Q " + name);
        // Started on the parent's MonoBehaviour because the requesting object is often inactive,
        // and an inactive object cannot start coroutines.
        if (curentPanel == defaultPanel)
            transform.parent.GetComponent<MonoBehaviour>().StartCoroutine(WaitOthers());
    }

    private System.Collections.IEnumerator WaitOthers()
    {
        // The two-frame wait lets requests from the same frames gather. Of several WaitOthers
        // started meanwhile, only the first to resume finds the default still current.
        yield return null;
        yield return null;
        Debug.Log("TryWaitOthers");
        if (curentPanel != defaultPanel || requesteQueue.Count <= 0)
            yield break;

        defaultPanel.DefaultSetEnable(false);
        if (!TryActivateNext())
        {
            curentPanel = defaultPanel;
            defaultPanel.DefaultSetEnable(true);
        }
    }

    public void FreeQueue()
    {
        if (this != curentPanel)
        {
            Debug.LogError("Unexpected Free Queue by " + name);
            return;
        }
        Debug.Log("Free Queue by " + name);

        if (requesteQueue.Count > 0)
            TryActivateNext();
        else
        {
            curentPanel = defaultPanel;
            defaultPanel.DefaultSetEnable(true);
        }
    }

    static public bool TryActivateNext()
    {
        Debug.Log("TryActivateNext");
        if (requesteQueue.Count <= 0)
            return false;
        // Example: queued priorities -500 and 1000 pick the 1000 request; the -500 one waits for
        // the next FreeQueue.
        var request = requesteQueue.Aggregate((a, b) => a.Priority > b.Priority ? a : b);

        requesteQueue.Remove(request);
        curentPanel = request.Requstor;
        request.Action();

        Debug.Log($"ActivateNext {request.Requstor}");
        return true;
    }

    public void SetAsDefault()
    {
        bool haveDefault = defaultPanel != null;
        if (haveDefault)
        {
            defaultPanel.RemoveFromeDefault();
            defaultPanel.DefaultSetEnable(false);
        }
        // Only if the queue was idle, with the default current, does the new default become
        // current and get enabled.
        var disableAtstart = curentPanel == defaultPanel;
        defaultPanel = this;
        if (haveDefault)
            defaultPanel.DefaultSetEnable(disableAtstart);
        if (disableAtstart)
            curentPanel = defaultPanel;
    }

    private void OnDestroy()
    {
        // Destroying any PanelQueue, scene unloads included, wipes the shared statics, which would
        // otherwise carry into the next scene.
        defaultPanel = null;
        curentPanel = null;
        requesteQueue.Clear();
    }

    private struct Request
    {
        internal int Priority;
        public Action Action;
        public PanelQueue Requstor;
    }
}
