/*
 * A static registry of building patterns. Each pattern is kept once and instantiated when first
 * added, and their simple patterns are flattened into one sequence, optionally filtered by
 * building type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PatternSystem
{
    private static List<BuildingPattern> buildingPatterns = new List<BuildingPattern>();

    public static void Add(BuildingPattern pattern)
    {
        // A duplicate returns early, so Instantiate runs once per pattern.
        if(buildingPatterns.Contains(pattern))
        {
            return;
        }
        buildingPatterns.Add(pattern);
        pattern.Instantiate();
    }


    public static IEnumerable<SimplePattern> GetSimplePatterns(BuildingType type)
    {
        return buildingPatterns.SelectMany((p) => p.GetSimplePatterns(type));
    }

    public static IEnumerable<SimplePattern> GetSimplePatterns()
    {
        return buildingPatterns.SelectMany((p) => p.GetSimplePatterns());
    }
}
