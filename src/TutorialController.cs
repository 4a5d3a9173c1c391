/*
 * Runs the tutorial as an ordered list of TutorialPart steps activated one at a time. A step
 * already complete on activation is skipped at once; one that waits calls ActivateNextPart when
 * done. The public methods open or close building cells, and OnExit keeps only the tutorial-pass
 * value when the profile is reloaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialController : Sirenix.OdinInspector.SerializedMonoBehaviour
{
    [SerializeField] private GameValue IsTutorialPass;
    [SerializeField] private List<TutorialPart> tutorialParts = new List<TutorialPart>();
    [SerializeField] private List<Vector2Int> positions = new List<Vector2Int>();
    private IEnumerator<Vector2Int> position;
    private TutorialView panel;
    private int tutorialIndex;
    private bool isExit;

    void Awake()
    {
        AutoSetAvailableBlock(true);
        position = ((IEnumerable<Vector2Int>)positions).GetEnumerator();
        // Saving of building progress stays off for the controller's lifetime; OnDestroy turns it
        // back on.
        BuildingProgresSaver.IsEnable = false;
    }

    void Start()
    {
        panel = FindObjectOfType<TutorialView>(true);
        ActivateNextPartNow();
    }

    public void ActivateNextPart()
    {
        Debug.Log("Next");
        StartCoroutine(WaitToActivate());
    }

    private IEnumerator WaitToActivate()
    {
        // tutorialIndex was already advanced when the finished step started, so this reads the
        // wait of the step about to run: after step 0 completes, step 1's WaiteTime is used.
        float waite = tutorialParts[tutorialIndex].WaiteTime;
        if (waite > 0)
            yield return new WaitForSeconds(waite);
        ActivateNextPartNow();
    }

    private void ActivateNextPartNow()
    {
        if (tutorialIndex >= tutorialParts.Count)
            return;
        // The post-increment moves the index even for a skipped step. Steps whose Complete returns
        // true at once chain here in one call with no wait between them.
        if (!tutorialParts[tutorialIndex++].Activate(panel, this))
            ActivateNextPartNow();
    }

    public void AutoSetAvailableBlock(bool e)
    {
        BuildingManager.AvailableBlock = e;
    }

    public void CheckAvailableAroundRight()
    {
        Vector2Int min = new Vector2Int(-1, 2);
        Vector2Int max = new Vector2Int(3, 5);
        CheckAvailableAround(min, max);
    }

    public void CheckAvailableAroundTop()
    {
        Vector2Int min = new Vector2Int(-3, -1);
        Vector2Int max = new Vector2Int(-2, 3);
        CheckAvailableAround(min, max);

        Vector2Int min1 = new Vector2Int(-4, 0);
        Vector2Int max1 = new Vector2Int(-1, 2);
        CheckAvailableAround(min1, max1);
    }

    public void CheckAvailableAll()
    {
        BuildingManager.FillEmpty(Vector2Int.zero, 12, 9);
        Vector2Int min = new Vector2Int(-10, -10);
        Vector2Int max = new Vector2Int(10, 10);
        CheckAvailableAround(min, max);
    }

    public void CheckAvailableAround(Vector2Int from, Vector2Int to)
    {
        BuildingManager.SetAvailableAroundTutorial(from, to);
    }

    public void RemoveAvailable()
    {
        Vector2Int min = new Vector2Int(-10, -10);
        Vector2Int max = new Vector2Int(10, 10);
        BuildingManager.RemoveAvailable(min, max);
    }

    public void SetNextAvailableCell()
    {
        // The enumerator is shared, so cells consumed here are not repeated: with positions a, b,
        // c, one SetNextAvailableCell opens a and a later SetAllNextAvailableCell opens b and c.
        position.MoveNext();
        SetAvailableCell(position.Current);
    }

    public void SetAllNextAvailableCell()
    {
        while (position.MoveNext())
            SetAvailableCell(position.Current);
    }

    public void SetAvailableCell(Vector2Int position)
    {
        BuildingManager.SetAvailable(position);
    }

    private void OnDestroy()
    {
        BuildingProgresSaver.IsEnable = true;
        AutoSetAvailableBlock(false);
        foreach (var part in tutorialParts)
            part.OnDestroy();
        // Unless OnExit already reloaded the profile, it is loaded here.
        if (!isExit)
            ProfileManager.Load();
    }

    public void OnExit()
    {
        isExit = true;
        // Read before Load and written back after it, so the saved profile keeps this value
        // whatever Load brings back. The EndGamePanel lookup includes inactive objects because
        // that panel hides itself in Awake.
        float isTutor = IsTutorialPass.Get();
        Destroy(FindFirstObjectByType<EndGamePanel>(FindObjectsInactive.Include));
        ProfileManager.Load();
        IsTutorialPass.Set(isTutor);
        ProfileManager.Save();
    }
}
