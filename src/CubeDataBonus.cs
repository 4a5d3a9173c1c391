/*
 * An energy-cube bonus that plays a sound when applied. On an empty cell with no bonus yet, it
 * stays there and spawns a bonus person. Otherwise it moves itself a frame later to the next
 * position from the enumerator given to Init, through BuildingManager.AddBonus. Removing it
 * removes the person and pays bonusValue into result. Init must run before any move, because it
 * supplies the enumerator and the coroutine host.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "PersonBonus", menuName = "Technotopia/BuildingTypes/CubeDataBonus", order = 1)] 
public class CubeDataBonus : BonusType
{
    List<System.Action> resultsPull = new List<System.Action>();
    IEnumerator<Vector2Int> positionsEnumerator;
    MonoBehaviour corutiner;

    public void Init(IEnumerator<Vector2Int> _positionEnumerator, MonoBehaviour _corutiner){
        positionsEnumerator = _positionEnumerator;
        corutiner = _corutiner;
    }
    public override void OnApply(Cell cell, Quaternion rotation)
    {
        SoundController.EnergyCubeSfx();
        if(cell.IsEmpty){
            // Find returns null when the cell holds no BonusType, including another cube.
            if((cell.types.Find(t => t is BonusType)) == null){
                cell.Add(this, rotation);
                BonusPersonGenerator.Instance.AddPerson(cell.position);
                return;
            }
        }
        AddToSceneLate();
    }

    public void AddToSceneCube(){
        AddToSceneLate();
    }

    void AddToSceneLate(){
        corutiner.StartCoroutine(AddToScene());
    }

    IEnumerator AddToScene(){
        // Waits one frame before taking the next position and re-adding the cube.
        yield return null;
        positionsEnumerator.MoveNext();
        BuildingManager.AddBonus(positionsEnumerator.Current, this, Quaternion.identity);
    }
    

    public override void OnRemove(Cell cell)
    {
        BonusPersonGenerator.Instance.RemovePerson(cell.position);
        if(!result) return;
        UIIncomeVisualizator.Instance.VisualizeIncomeGameValue((Vector3Int)cell.position, result, bonusValue);
        result.Add(bonusValue);
    }
}
