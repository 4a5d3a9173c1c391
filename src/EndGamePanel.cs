/*
 * Ends play when a watched resource runs out: each resource GameValue notifies Call, which picks
 * an end dialog and asks the shared PanelQueue to show this panel at priority 1000. Show makes the
 * panel the queue's default and activates it. Exit plays a closing animation before the next scene
 * loads.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGamePanel : MonoBehaviour, IGameValueListener
{
    [SerializeField] private List<DialogPart> endDialogs = new List<DialogPart>();
    [SerializeField] private List<GameValue> endDialogsShowedCounters;
    [SerializeField] private List<GameValue> resourses;
    [SerializeField] private MetaDialogHolder dialogHolder;
    [SerializeField] private GameObject EndGameAnimationPanel;

    private PanelQueue panelQueue;

    public static EndGamePanel Instance;

    public void Call(GameValue gameValue)
    {
        if (gameValue.Get() <= 0)
        {
            ChooseEndDialog();
            panelQueue.TryShow(Show, 1000);
        }
    }

    private void ChooseEndDialog()
    {
        if (SceneManager.GetActiveScene().name == "TutorialScene")
            return;

        // The three lists are read by one index, so resourses and endDialogsShowedCounters must be
        // at least as long as endDialogs. The first dialog whose resource is at or below zero and
        // whose counter is still 0 wins, and the increment stops it being picked again.
        for (int i = 0; i < endDialogs.Count; i++)
            if (resourses[i].Get() <= 0 && endDialogsShowedCounters[i].Get() == 0)
            {
                dialogHolder.dialog = endDialogs[i];
                endDialogsShowedCounters[i].Add(1);
                return;
            }
    }

    public void Exit()
    {
        EndGameAnimationPanel.SetActive(true);
        // Tweening to the current position moves nothing; it only gives a 3-second delay before
        // the load.
        transform.DOMove(transform.position, 3).OnComplete(() =>
        {
            ProgressManager.LoadNextScene();
        });
    }

    public void Show()
    {
        gameObject.AddComponent<PanelQueue>().SetAsDefault();
        gameObject.SetActive(true);
    }

    public void TutorShow()
    {
        panelQueue.TryShow(Show, 1000);
    }

    private void Awake()
    {
        Instance = this;
        panelQueue = gameObject.AddComponent<PanelQueue>();
        foreach (GameValue resourse in resourses)
            resourse.Subscribe(this);
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        Instance = null;
        foreach (GameValue resourse in resourses)
            resourse.Unsubscribe(this);
    }
}
