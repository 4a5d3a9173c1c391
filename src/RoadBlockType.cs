/*
 * A capital type that blocks road directions. GetRoadBloks maps each enabled side flag to a grid
 * offset, shifted by the building's y rotation in 90° steps. Applying it adds the type and then
 * strips every non-capital type from the cell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
public class RoadBlockType : BuildingType
{
    [SerializeField]
    bool LeftBlock;
    [SerializeField]
    bool RightBlock;
    [SerializeField]
    bool UpBlock;
    [SerializeField]
    bool DownBlock;

    enum Direction{
        left,
        down,
        right,
        up,
    }

    /// <summary>
    /// Indexed by the Direction value plus quarter turns, modulo 4: right (2) turned 90° gives
    /// index 3, Vector2Int.right; turned 180° it gives index 0, Vector2Int.up.
    /// </summary>
    readonly Vector2Int[] DirectionToRoadBlok = new Vector2Int[]{Vector2Int.up ,Vector2Int.left ,Vector2Int.down ,Vector2Int.right };

    Vector2Int GetRoadBlok(Direction d, int times){
        return DirectionToRoadBlok[((int)d + times) % DirectionToRoadBlok.Length];
    }

    public override bool IsCapital(){
        return true;
    }

    public override IEnumerable<Vector2Int> GetRoadBloks(Quaternion rotation){
        // eulerAngles.y lies in [0,360), so 270° gives 3. A value near 360° rounds to 4, and the
        // modulo in GetRoadBlok wraps it to 0.
        int rotationTimes = Mathf.RoundToInt(rotation.eulerAngles.y/90);
        return GetDirection().Select(d => GetRoadBlok(d, rotationTimes));
    }

    IEnumerable<Direction> GetDirection(){
        if(LeftBlock) yield return Direction.left;
        if(UpBlock) yield return Direction.up;
        if(RightBlock) yield return Direction.right;
        if(DownBlock) yield return Direction.down;
    }

    public override void OnApply(Cell cell, Quaternion rotation)
    {
        // It is added first; being capital, it survives the loop, which runs backward because
        // Remove shrinks the list.
        cell.Add(this, rotation);
        for(int i = cell.types.Count - 1; i >= 0; i--)
            if(!cell.types[i].IsCapital()){ 
                cell.Remove(cell.types[i]);
            }
    }
}
