/*
 * A condition-only type that does nothing on apply or remove. Contains is true when every type in
 * the cell is a BonusType listed in exeptList, which an empty cell also satisfies.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BonusFearType : BuildingType
{
   [SerializeField]
   List<BonusType> exeptList;
   public override bool IsCapital(){
      return false;
   }
   
   public override void OnApply(Cell cell, Quaternion rotation)
   {
   }

   public override void OnRemove(Cell cell)
   {

   }

   public override bool Contains(Cell cell)
   {
      var bonuses = cell.types.OfType<BonusType>();
      // Any non-bonus type makes the OfType count smaller than the list count, so the check fails.
      if(bonuses.Count() < cell.types.Count) return false;
      return !bonuses.Where(t => !exeptList.Contains(t)).Any();
   }
}
