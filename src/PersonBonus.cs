/*
 * A building type that places a bonus person on an empty cell. It retries one frame later at the
 * enumerator's next position when the cell is unsuitable. Init must run first, since it supplies
 * the positions and the MonoBehaviour that runs the coroutines. Pending result callbacks queue in
 * resultsPull, and each OnRemove invokes the oldest.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "PersonBonus", menuName = "Technotopia/BuildingTypes/PersonBonus", order = 1)]
public class PersonBonus : BuildingType
{
    [SerializeField]
    private Sprite CardImage;
    private IEnumerator<Vector2Int> positionsEnumerator;
    private MonoBehaviour corutiner;
    private List<System.Action> resultsPull = new List<System.Action>();

    public void Init(IEnumerator<Vector2Int> _positionEnumerator, MonoBehaviour _corutiner)
    {
        positionsEnumerator = _positionEnumerator;
        corutiner = _corutiner;
        resultsPull.Clear();
    }

    public bool CheckCard(Card card)
    {
        return card.ButtonImage == CardImage;
    }
    public void AddToScene(System.Action result)
    {
        resultsPull.Add(result);
        // Only the first pending request starts placement; later ones wait until OnRemove consumes
        // the one before them.
        if (resultsPull.Count == 1)
        {
            AddToSceneLate();
        }
    }

    public override bool IsCapital()
    {
        return false;
    }

    public override void OnApply(Cell cell, Quaternion rotation)
    {
        // Placement needs an empty cell with no BonusType; otherwise the next position is tried.
        if (cell.IsEmpty && cell.types.Find((t) => t is BonusType) == null)
        {
            cell.Add(this, rotation);
            BonusPersonGenerator.Instance.AddPerson(cell.position);
        }
        else
        {
            AddToSceneLate();
        }
    }

    private void AddToSceneLate()
    {
        corutiner.StartCoroutine(AddToScene());
    }

    private IEnumerator AddToScene()
    {
        // Waits one frame before placing.
        yield return null;
        positionsEnumerator.MoveNext();
        BuildingManager.AddBonus(positionsEnumerator.Current, this, Quaternion.identity);
    }

    public override void OnRemove(Cell cell)
    {
        if (resultsPull.Count <= 0)
        {
            return;
        }
        resultsPull[0].Invoke();
        resultsPull.RemoveAt(0);
        BonusPersonGenerator.Instance.RemovePerson(cell.position);
        // Another pending request starts its placement as soon as the previous one is consumed.
        if (resultsPull.Count > 0)
        {
            AddToSceneLate();
        }
    }
}
