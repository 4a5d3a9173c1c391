/*
 * An asset listing BuildingPatterns; Activate passes each one to PatternSystem.Add, in list order.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "BuildingPatternsSet", menuName = "Technotopia/BuildingPatternsSet", order = 1)] 
public class BuildingPatternsSet : SerializedScriptableObject
{   
    [SerializeField] 
    List<BuildingPattern> BuildingPatterns;
    
    public void Activate(){
        foreach(var pattern in BuildingPatterns){
            PatternSystem.Add(pattern);
        }
    }
}
