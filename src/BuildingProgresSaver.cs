/*
 * Records each construction as a plan plus a Vector3Int that packs grid x, grid y and a
 * quarter-turn count in z. Restore replays those records in order as a coroutine. The list is
 * static and shared. The nested mediator exposes it to the save system under a fixed key and
 * replaces the whole list on load. Restore waits two frames, then builds each entry with Build
 * when BuildingManager.IsValid passes, else FarBuild. It reports a progress fraction and yields
 * one frame per entry.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections; 
using System;

public class BuildingProgresSaver 
{ 
   /// <summary>
   /// When false, Add records nothing.
   /// </summary>
   public static bool IsEnable = true;
   static Quaternion left = Quaternion.Euler(0, 90, 0);
   static List<KeyValuePair<ConstructionPlan, Vector3Int>> progress = 
      new List<KeyValuePair<ConstructionPlan, Vector3Int>>();
   public static void Reset(){
      progress.Clear();
   }

   public static bool IsEmpty(){
      return progress.Count <= 0;
   }

   public static void Add(Vector2Int lastPosition, ConstructionPlan plan, int rotateCount){
      if(!IsEnable) return;
      // For example, position (3,5) with two rotations is stored as (3,5,2).
      progress.Add(new KeyValuePair<ConstructionPlan, Vector3Int>(plan, new Vector3Int(lastPosition.x, lastPosition.y, rotateCount)));
   } 

   public static IEnumerator Restore(Action callback, Action<float> setProgress){
      yield return null;
      yield return null;
      PanelQueue.LevelLoad = true;
      for(int i = 0; i < progress.Count; i++){ 
         var current = progress[i];
         var rotation = GetRotation(current.Value.z);
         var toConstruct = current.Key.GetOffsetTypePair(current.Value.z);
         // The Vector2Int cast drops z, so only x and y reach BuildingManager.
         if(BuildingManager.IsValid((Vector2Int)current.Value, toConstruct)){
            BuildingManager.Build((Vector2Int)current.Value, toConstruct, rotation);
         }
         else{
            BuildingManager.FarBuild((Vector2Int)current.Value, toConstruct, rotation);
         }
         // The fraction is taken before the current entry counts; three entries report 0, 1/3 and
         // 2/3, then 1 after the loop. An empty list goes straight to 1.
         setProgress.Invoke((float)i/progress.Count);
         BuildingAdjuster.Instance.ActivateFillEmptyEventHandler((Vector2Int)current.Value);
         yield return null;
      }
      setProgress.Invoke(1);
      // callback may be null, but setProgress is invoked without a check.
      callback?.Invoke();
   }

   /// <summary>
   /// Each step adds a 90° turn about y, so count 3 gives 270°; zero or negative counts give
   /// identity.
   /// </summary>
   static Quaternion GetRotation(int count){
      var result = Quaternion.identity;
      for(int i = 0; i < count; i++){
         result = result * left;
      }
      return result;
   } 

   class SaveLoadedMediator : ISaveLoaded, ISimpleCollection<KeyValuePair<ConstructionPlan, Vector3Int>>{
      static string name = "BuildingProgresSaver";

      public IEnumerable<SaveLoader> GetSaveLoaders(){
         // The key is "BuildingProgresSaver" followed by "ConstructionPlan".
         yield return new SaveLoaderValue<ConstructionPlan, Vector3Int>(name + nameof(ConstructionPlan), this);
      }

      public void OnLoaded()
      {
      }

      public void Set(IEnumerable<KeyValuePair<ConstructionPlan, Vector3Int>> collection)
      {
        // ToList copies the loaded items, so the static list does not share the caller's
        // collection.
        BuildingProgresSaver.progress = collection.ToList();
      }

      public IEnumerable<KeyValuePair<ConstructionPlan, Vector3Int>> Get()
      {
        return BuildingProgresSaver.progress;
      }
   }

   internal static ISaveLoaded GetSaveLoadedMediator()
   {
      return new SaveLoadedMediator();
   }
}
