/*
 * Hands out map positions for bonus persons and cube bonuses through one shared lazy enumerator,
 * passed to each of them in Init. The first position is fixed. After that the spiral search yields
 * cells that are far enough from every active person and where the current check plan fits. Forced
 * positions jump ahead of the search. If plan checks keep failing, the search restarts from the
 * origin with a smaller plan, and it throws when even the 1x1 plan fails.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

class BonusPersonGenerator : MonoBehaviour
{
    public static BonusPersonGenerator Instance;
    [SerializeField] List<PersonBonus> activePersons = new List<PersonBonus>();
    /// <summary>
    /// Minimum spacing. With 1.5 the squared limit is 2.25, so diagonal neighbours (2) are rejected
    /// and a cell two steps away (4) is accepted.
    /// </summary>
    [SerializeField] float distanceBeetwenPerson = 1.5f;
    [SerializeField] ConstructionPlan checkPlan;
    [SerializeField] ConstructionPlan checkPlan3x3;
    [SerializeField] ConstructionPlan checkPlan1x1;

    [SerializeField] private List<CubeDataBonus> cubeDataBonuses;

    /// <summary>
    /// Queue of positions to hand out before any searched position, oldest first.
    /// </summary>
    private List<Vector2Int> forcePositions = new List<Vector2Int>();

    /// <summary>
    /// Occupied positions used by the spacing check. Updated through AddPerson and RemovePerson.
    /// </summary>
    public List<Vector2Int> activePersonPositions = new List<Vector2Int>();
    IEnumerator<Vector2Int> positionEnumerator;

    public static void StartBonus(PersonBonus person, DialogPart dialog)
    {
        Instance.TryStartBonus(person, dialog);
    }

    public static void ForceStartBonus(PersonBonus person, DialogPart dialog, Vector2Int position)
    {
        Instance.forcePositions.Add(position);
        Instance.TryStartBonus(person, dialog);
    }

    public static bool IsCardToPerson(Card card)
    {
        if (Instance == null)
            return false;
        return Instance.TryCheckCard(card);
    }

    bool TryCheckCard(Card card)
    {
        // The first active person whose CheckCard accepts the card takes it, and the card's click
        // runs after that person is added to the scene.
        var person = activePersons.FirstOrDefault(p => p.CheckCard(card));
        if (person != null)
        {
            person.AddToScene(() => card.OnClick());
        }
        return person != null;
    }

    public void TryStartBonus(PersonBonus person, DialogPart dialog)
    {
        // Init runs only the first time a person is seen, so a repeated bonus reuses the person's
        // existing position setup.
        if (!activePersons.Contains(person))
        {
            activePersons.Add(person);
            person.Init(positionEnumerator, this);
        }
        
        person.AddToScene(() => DialogController.Instance.StartDialog(dialog));
    }

    void Awake()
    {
        Instance = this;
        // The search always begins with the 3x3 plan, whatever was assigned in the inspector.
        checkPlan = checkPlan3x3;
        positionEnumerator = FindValidPositions().GetEnumerator();
        foreach (var person in activePersons)
            person.Init(positionEnumerator, this);

        cubeDataBonuses.ForEach(b => b.Init(positionEnumerator, this));
    }

    public bool IsValidPosition(Vector2Int pos, out bool isPlanIteratorReject)
    {
        // Stays false when the spacing check rejects the cell, so only plan failures count toward
        // the fail limit.
        isPlanIteratorReject = false;

        float maxSqrDistance = distanceBeetwenPerson * distanceBeetwenPerson;
        if (activePersonPositions.Any(p => (p - pos).sqrMagnitude < maxSqrDistance))
        {
            return false;
        }

        isPlanIteratorReject = true;
        return BuildingManager.IsPossible(pos, checkPlan.GetOffsetTypePair(0));
    }

    IEnumerable<Vector2Int> FindValidPositions()
    {
        // all people on first screen
        yield return new Vector2Int(1, 4);

        int failMaxCount = 10000;
        while (true)
        {
            int failCount = 0;
            foreach(var position in Vector2IntAdd.IterateSpirall(Vector2Int.zero))
            {
                // A forced position replaces this spiral step, and that spiral cell is consumed
                // without being checked.
                if (forcePositions.Count() > 0)
                {
                    yield return forcePositions[0];
                    forcePositions.RemoveAt(0);
                    continue;
                }

                if (IsValidPosition(position, out bool isPlanIteratorReject))
                {
                    failCount = 0;
                    yield return position;
                }
                else if(isPlanIteratorReject)
                {
                    failCount++;
                    if(failCount % 1000 == 0)
                    {
                        Debug.Log($"Fail count {failCount}");
                    }
                    // After more than 10000 plan failures in a row, the spiral is dropped and
                    // restarted from the origin with a smaller plan.
                    if(failCount > failMaxCount) { break; }
                }
            }
            SetSmallCheckPlan();
        }
    }

    void SetSmallCheckPlan()
    {
        // Goes from 3x3 to 1x1. Failing at 1x1 throws.
        if (checkPlan == checkPlan3x3)
            checkPlan = checkPlan1x1;
        else if (checkPlan == checkPlan1x1)
            throw new System.Exception("BonusPersonGeneretor Mission Faled");
        else
            checkPlan = checkPlan3x3;
    }

    public void AddPerson(Vector2Int pos)
    {
        activePersonPositions.Add(pos);
    }

    public void RemovePerson(Vector2Int pos)
    {
        // Removes the first matching entry only.
        activePersonPositions.Remove(pos);
    }
}
