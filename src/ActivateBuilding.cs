/*
 * Runs a countdown building. OnApply adds ActivateCount "IncRepeat" entries to the cell. It then
 * registers an ActiveBuildingInstance in a static map, keyed by the SenceKey taken from
 * BuildingManager.BuildingCount at that moment. Each Activate(key) call counts that instance down
 * by one and adds a "DecRepeat" entry. When the count reaches zero, OnActivate fires the event,
 * the optional SimpleEvent and the GameValue payout. Activations that arrive before OnApply are
 * buffered and replayed when Set runs. Clear empties the shared map.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.Serialization;

[CreateAssetMenu(fileName = "ActivateBuilding", menuName = "Technotopia/BuildingTypes/ActivateBuilding", order = 1)] 
public class ActivateBuildingType : BuildingType
{
    [HideInInspector]
    public UnityEvent OnBuildingActivated = new UnityEvent();
    /// <summary>
    /// Static, so it is shared by every ActivateBuildingType asset; an entry made by Activate
    /// before any Set keeps its buffered count until OnApply fills it.
    /// </summary>
    static Dictionary<SenceKey, ActiveBuildingInstance> KeyToAction = new  Dictionary<SenceKey, ActiveBuildingInstance>();
    [SerializeField]
    int ActivateCount = 4;
    [SerializeField]
    GameValue result;
    [SerializeField]
    float resultValue;
    [OdinSerialize]
    SimpleEvent resultEvent;

    public static void Clear(){
        KeyToAction.Clear();
    }

    public static void Activate(SenceKey key){
        // The entry is fetched through GetOrCreate, so a key that has not yet been Set still
        // collects the activation in notAddCount.
        KeyToAction.GetOrCreate(key).Invoke();
    }

    public static IEnumerable<Cell> GetCels(bool isEnable){
        // isEnable true yields cells whose countdown reached zero; entries made only by Activate
        // also count as active, since their count is still 0, and return their unset cell.
        return KeyToAction.Select(kv => kv.Value).Where(abi => abi.IsActive() == isEnable).Select(abi => abi.GetCell());
    }

    public override void OnApply(Cell cell, Quaternion rotation)
    {
        base.OnApply(cell, rotation);
        // IncRepeat entries go in before Set, because Set may at once replay buffered activations
        // that add DecRepeat entries.
        SetValue(ActivateCount, cell);
        KeyToAction.GetOrCreate(SenceKey.GetCurent()).Set(ChangeValue, ActivateCount, OnActivate, cell);
    }

    void SetValue(int activateCount, Cell cell){
        for(int i = 0; i < activateCount; i++){
            // Each pass appends this type to cell.types again with the trigger, so with
            // ActivateCount 4 the cell gains four more entries.
            cell.Add(this, Quaternion.identity, "IncRepeat");
        }
    }
    
    void ChangeValue(Cell cell){
        cell.Add(this, Quaternion.identity, "DecRepeat");
    }

    void OnActivate(Cell cell){
        OnBuildingActivated.Invoke();
        if(resultEvent != null) resultEvent.Activate();
        // The event and SimpleEvent above still fire when no result is set.
        if(!result) return;
        UIIncomeVisualizator.Instance.VisualizeIncomeGameValue((Vector3Int)cell.position, result, resultValue);
        result.Add(resultValue);
    }
}


/// <summary>
/// Holds one building's countdown. Invoke decrements it, or buffers the call in notAddCount while
/// onDec is still null because Set has not run.
/// </summary>
public class ActiveBuildingInstance{
    int notAddCount = 0;
    int count = 0;
    Action<Cell> onDec;
    Action<Cell> onActivate;
    Cell cell;
    public Cell GetCell(){
        return cell;
    }
    public void Invoke()
    {
        if(onDec == null) {
            notAddCount++;
            return;
        }
        Decriment();
    }

    public bool IsActive(){
        // True once count is at or below zero, which includes the default state before Set.
        return count <= 0;
    }

    void Decriment(){
        // This guard keeps count from going negative and stops onActivate from firing a second
        // time.
        if(count <= 0) return;
        count--;
        onDec.Invoke(cell);
        // For example, with count 4 the fourth effective decrement brings it to 0 and onActivate
        // runs exactly once.
        if(count == 0) onActivate.Invoke(cell);
    }
    
    public void Set(Action<Cell> onDec, int count, Action<Cell> onActivate, Cell cell){
        this.onDec = onDec;
        this.count = count;
        this.onActivate = onActivate;
        this.cell = cell;
        // Buffered activations are replayed here; with notAddCount 2 and count 4, count ends at 2.
        // Extra buffered calls beyond count are no-ops but still drain to zero.
        while(notAddCount > 0){
            Decriment();
            notAddCount--;
        }
    }
    
}

/// <summary>
/// As a struct with one int, default equality makes two keys taken at the same BuildingCount the
/// same dictionary key.
/// </summary>
public struct SenceKey{
    public int Value{get; private set;}

    public static SenceKey GetCurent(){
        return new SenceKey(){Value = BuildingManager.BuildingCount};
    }
}
