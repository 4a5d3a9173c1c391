/*
 * A grid cell. It holds the applied types, drives the BuildingAnimator visuals, and tracks IsEmpty
 * (no capital type present) and IsAvailable (frame shown). A new cell registers its empty
 * placeholder, starts empty and starts unavailable. Apply hands control to the type's OnApply,
 * which calls back into Add or Remove.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Cell
{
    Vector2Int _position;
    /// <summary>
    /// Duplicates are allowed; Remove takes out only the first matching entry.
    /// </summary>
    public List<BuildingType> types = new List<BuildingType>();
    public Cell(Vector2Int position, Transform emptyBuilding){
        _position = position;
        BuildingAnimator.AddEmptyBuilding(position, emptyBuilding);
        IsEmpty = true;
        IsAvailable = false;
    }

    public Vector2Int position{
        get{
            return _position;
        }
    }

    public bool IsEmpty{get; private set;}
    
    public bool IsAvailable{get; private set;}

    public void Apply(BuildingType type, Quaternion rotation){
        type.OnApply(this, rotation);
    }

    public void Add(BuildingType type, Quaternion rotation, string trigger){
        // A null or empty trigger falls back to the plain add, which places the model.
        if(trigger == null || trigger == string.Empty){
            Add(type, rotation);
            return;
        }
        types.Add(type);
        // The trigger path animates through SetTrigger instead of calling AddBuilding.
        BuildingAnimator.SetTrigger(position, type.Model, rotation, trigger);
        if(IsEmpty == true && type.IsCapital()){
            // The first capital type clears the empty placeholder, passed as a null model.
            BuildingAnimator.RemoveBuilding(position, null);
        }
        // After a capital type is added, IsEmpty stays false until Remove recomputes it.
        IsEmpty = IsEmpty && !type.IsCapital();
    }

    public void Add(BuildingType type, Quaternion rotation){
        if(type.Model != null){
            BuildingAnimator.AddBuilding(position, type.Model, rotation);
        }
        types.Add(type);
        if(IsEmpty == true && type.IsCapital()){
            BuildingAnimator.RemoveBuilding(position, null);
        }
        IsEmpty = IsEmpty && !type.IsCapital();
    }

    public void Remove(BuildingType type){
        if(type.Model != null){
            BuildingAnimator.RemoveBuilding(position, type.Model);
        }
        // OnRemove runs while the type is still in the list.
        type.OnRemove(this);
        types.Remove(type);
        if(type.IsCapital()){
            // The cell stays non-empty if another capital type remains.
            IsEmpty = types.Where(t => t.IsCapital()).Count() <= 0;
        }
    }

    public bool IsValid(BuildingType type){
        // Non-capital types fit anywhere; capital ones need an empty cell.
        return !type.IsCapital() || IsEmpty;
    }

    public void SetAvailable(){
        // The frame is added only when an empty cell first becomes available, but IsAvailable is
        // set either way.
        if(IsAvailable == false && IsEmpty == true)
            BuildingAnimator.AddFrame(position);
        IsAvailable = true;
    }

    public void TryRemoveAvailable(){
        if(IsAvailable == false) return;
        IsAvailable = false;
        BuildingAnimator.RemoveFrame(position);
    }
}
