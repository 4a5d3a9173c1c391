/*
 * Keeps run and game state for the heart buildings as GameValue counters, whose index i lines up
 * with entry i of the plan and building-type lists. NewRun places a start bonus building at a
 * fixed corner for each of the first four values that is above zero, while NewGame clears all of
 * them. Hacking animations fire the Next trigger on registered AnimatorTriggerThrowers whose Index
 * matches, and index 4 gets separate handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu]
public class HeartBuildingsController : SerializedScriptableObject
{
    [SerializeField] List<ActivateBuildingType> heartBuildingTypes = new List<ActivateBuildingType>(); 
    [SerializeField] List<ConstructionPlan> heartBuildingsPlans = new List<ConstructionPlan>(); 
    [SerializeField] List<GameValue> heartBuildingsValues = new List<GameValue>();
    [SerializeField] GameValue buildingCounter;
    [SerializeField] List<GameValue> valuesToZeroOnNewRun = new List<GameValue>();

    [SerializeField] TaskLine finalLine;

    /// <summary>
    /// This list is static, so every instance of this asset shares it and scene loads do not reset
    /// it.
    /// </summary>
    public static List<AnimatorTriggerThrower> animatorTriggerThrowers = new List<AnimatorTriggerThrower>();
    public void NewRun()
    {
        buildingCounter.Set(0);
        // Value i pairs with plan i and a mirrored corner: 0 at (7,7), 1 at (7,-7), 2 at (-7,-7)
        // and 3 at (-7,7). Both lists need at least four entries.
        if (heartBuildingsValues[0].Get() > 0)
        {
            new StartForceBonusBuilding()
            {
                Position = new Vector2Int(7, 7),
                Plan = heartBuildingsPlans[0]
            }.Activate();
       }
        if (heartBuildingsValues[1].Get() > 0)
        {
              new StartForceBonusBuilding()
              {
                  Position = new Vector2Int(7, -7),
                  Plan = heartBuildingsPlans[1]
              }.Activate();
        }
        if (heartBuildingsValues[2].Get() > 0)
        {
            new StartForceBonusBuilding()
            {
                Position = new Vector2Int(-7, -7),
                Plan = heartBuildingsPlans[2]
            }.Activate();
        } 
        if (heartBuildingsValues[3].Get() > 0)
        {
            new StartForceBonusBuilding()
            {
                Position = new Vector2Int(-7, 7),
                Plan = heartBuildingsPlans[3]
            }.Activate();
        }   

        valuesToZeroOnNewRun.ForEach(v => v.Set(0));
    }

    public IEnumerator LateHackingAnimationInvoke ()
    {
        // This is an iterator, so it must be started with StartCoroutine on a MonoBehaviour; a
        // ScriptableObject cannot run it by itself.
        yield return new WaitForSeconds(0.5f);
        ActivateHackingAnimations();
    }

    public void ActivateHackingAnimations()
    { 
        for (int i = 0; i < heartBuildingsValues.Count; i++)
        {
            if (heartBuildingsValues[i].Get() > 0)  ActivateHackingAnimationWithoutCameraMoving(i);
        }
        
        // The thrower with Index 4 fires only after the final task line has passed task index 10.
        if (finalLine.GetTaskIndex() > 10) ActivateHackingAnimationWithoutCameraMoving(4);  
    }

    public void NewGame()
    {
        buildingCounter.Set(0);
        heartBuildingsValues.ForEach(v => v.Set(0));
        valuesToZeroOnNewRun.ForEach(v => v.Set(0));
    }

    public void ActivateBuilding(int index)
    {
        heartBuildingsValues[index].Add(1);
    }

    public Vector2Int[] GetHeartBuildingsPositions()
    {
        // Returns the inactive positions of the first building type, in list order, that has any.
        // If none has, the empty result of the last query is returned, or an empty array when the
        // type list is empty.
        Vector2Int[] inactiveBuildingPositions = new Vector2Int[0];

        for (int i = 0; i < heartBuildingTypes.Count; i++)
        {
            inactiveBuildingPositions = BuildingManager.GetInactivePositions(heartBuildingTypes[i]);
            if (inactiveBuildingPositions.Length > 0) return inactiveBuildingPositions;
        }          
        return inactiveBuildingPositions;
    }

    public void ActivateHackingAnimationWithoutCameraMoving (int index)
    { 
        // Only the first matching thrower fires; others with the same index are left alone.
        foreach (AnimatorTriggerThrower att in animatorTriggerThrowers)
        {
            if (att.Index == index) 
            {
                att.animator.SetTrigger("Next");
                return;
            }
        }
    }

    public void ActivateHackAnimation(int index)
    {      
        // Index 4 fires every registered thrower and centers the camera on the origin. Any other
        // index moves the camera to the first position of that building type and fires the first
        // matching thrower, and it does nothing if that type has no positions.
        if (index == 4)
        {
            animatorTriggerThrowers.ForEach(att => att.animator.SetTrigger("Next"));
            CameraController.Instance.MoveToPosition(Vector2Int.zero);
        } else
        {
            Vector2Int[] positions = BuildingManager.GetPositions(heartBuildingTypes[index]);
            if (positions.Length == 0) return;
            CameraController.Instance.MoveToPosition(positions[0]);
            
            foreach (AnimatorTriggerThrower att in animatorTriggerThrowers)
            {
                if (att.Index == index) 
                {
                    att.animator.SetTrigger("Next");
                    return;
                }
            }                
        }          
    }
}
