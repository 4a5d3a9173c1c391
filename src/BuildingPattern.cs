/*
 * A 4x4 grid of required types plus a matching effect grid, expanded by Instantiate into
 * SimplePatterns. A non-simple pattern yields one SimplePattern anchored at each non-null grid
 * position, and a simple one yields a single SimplePattern anchored at the origin. IsRotate adds
 * three rotations of each, then duplicates are dropped and sub-patterns are instantiated
 * recursively. allSimplePatterns is not serialized, so Instantiate must run before any
 * GetSimplePatterns call. Apply pays income into destination, bumps the counters and fires the
 * event, but plays sound and shows income only when both income and destination are set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Linq;

[CreateAssetMenu(fileName = "BuildingPattern", menuName = "Technotopia/BuildingPattern", order = 1)]

public class BuildingPattern : SerializedScriptableObject
{
   /// <summary>
   /// OdinSerialize together with NonSerialized lets Odin store the 2D arrays that Unity's own
   /// serializer skips.
   /// </summary>
   [OdinSerialize]
   [System.NonSerialized]
   BuildingType[,] pattern = new BuildingType[4,4];
   [OdinSerialize]
   [System.NonSerialized]
   BuildingType[,] effect = new BuildingType[4,4];
   [SerializeField]
   bool IsRotate = true;
   [SerializeField]
   List<BuildingPattern> SubPatterns;
   [SerializeField]
   private bool IsSimple;
   [SerializeField]
   GameValue income;
   [SerializeField]
   GameValue destination;
   [SerializeField]
   GameValue counter;
   [SerializeField]
   GameValue selfCounter;
   [SerializeField]
   EventResult OnPatternActivated;
   [System.NonSerialized]
   protected List<SimplePattern> allSimplePatterns;

   void CreateSelfCounter(){

   }

   public virtual void Instantiate(){
      // The sequence is lazy; nothing is built until the ToList below runs.
      var simplePatterns = IsSimple ? GetOneSimplePatterns() : GetAllSimplePatterns();
      if(IsRotate)
         simplePatterns = simplePatterns.SelectMany(m => RotateAll(m));
      // Rotations of a symmetric pattern can come out equal, so SimplePattern.Comparer removes the
      // repeats.
      allSimplePatterns = simplePatterns.Distinct(new SimplePattern.Comparer()).ToList();
      foreach(var s in SubPatterns){
         s.Instantiate();
      }
   }

   public IEnumerable<SimplePattern> GetSimplePatterns(BuildingType type){
      // A pattern matches when its anchor cell holds the given type or is null, which acts as a
      // wildcard anchor.
      return allSimplePatterns.Where(p => p[Vector2Int.zero] == type || p[Vector2Int.zero] == null);
   }

   public IEnumerable<SimplePattern> GetSimplePatterns(){
      return allSimplePatterns;
   }

   public IEnumerable<BuildingPattern> GetSubPatterns{
      get{
         return SubPatterns;
      }
   }

   public IEnumerable<SimplePattern> GetAllSubPatterns(){
      // This reads each sub-pattern's allSimplePatterns, which exist only after Instantiate has
      // recursed into it.
      return SubPatterns.SelectMany(p => p.GetSimplePatterns());
   }

   IEnumerable<SimplePattern> GetAllSimplePatterns(){
      foreach(var pos in Vector2IntAdd.IterateTo(Vector2Int.zero, pattern.GetLength2D()))
      if(pattern[pos.x, pos.y] != null){
         yield return new SimplePattern(pattern, effect, pos, this);
      }
   }

   IEnumerable<SimplePattern> GetOneSimplePatterns(){
      yield return new SimplePattern(pattern, effect, Vector2Int.zero, this);
   }

   /// <summary>
   /// Yields the original pattern and then three successive Rotate results, four orientations in
   /// all, or only the original when IsRotate is false.
   /// </summary>
   IEnumerable<SimplePattern> RotateAll(SimplePattern from){
      var temp = from;
      yield return temp;
      if(!IsRotate) yield break;
         temp = temp.Rotate();
      yield return temp;
         temp = temp.Rotate();
      yield return temp;
         temp = temp.Rotate();
      yield return temp;
   }

   public void Apply(Vector2Int gridPosition){
      Debug.Log("Apply pattern " + name);
      if(TryAddResourse())
      {
         // income.Get() is read again here, after TryAddResourse has already added it to
         // destination.
         UIIncomeVisualizator.Instance.VisualizeIncomeGameValue((Vector3Int)gridPosition, destination, income.Get());
         SoundController.PlaySfx((int)SoundType.PatternApply);

      }
   }

   bool TryAddResourse(){
      // Counters and the event below run even when this is false; only the income transfer and the
      // feedback depend on it.
      bool result = destination != null && income != null;
      if(result)
         destination.Add(income.Get());
      if(counter)
         counter.Add(1);
      if(selfCounter)
         selfCounter.Add(1);
      if(OnPatternActivated != null) OnPatternActivated.Activate();
      return result;
   }
}
