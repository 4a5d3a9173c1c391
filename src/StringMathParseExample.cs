/*
 * Evaluates an expression written with GameValue names. ReplaceVariables swaps each status name
 * for its current value, and Calculate then evaluates Input with DataTable.Compute.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UnityEngine;

[CreateAssetMenu]
public class StringMathParseExample : SerializedScriptableObject
{
    public string Input;
    public string Output;


    public List<GameValue> statuses;

    public void Calculate()
    {
        Output = new DataTable().Compute(Input, "").ToString();
    }

    public void ReplaceVariables()
    {
        statuses = Resources.LoadAll<GameValue>("GameValues/LevelValues/Statuses").ToList();
        // Replacement is plain text that overwrites Input, so a name inside another name can split
        // it: replacing Food first turns FoodMax into 12Max.
        statuses.ForEach(s => Input = Input.Replace(s.name, s.Get().ToString()));
    }
}
