/*
 * Checks GameValue thresholds where the sign picks the direction: a positive or zero number is a
 * minimum, and a negative one is a maximum.
 */
using Sirenix.Serialization;
using System;
using System.Collections.Generic;

[Serializable]
public class GameValuesContext
{
    [NonSerialized, OdinSerialize]
    public Dictionary<GameValue, float> requirements = new Dictionary<GameValue, float>();

    public bool Check()
    {
        foreach (var req in requirements)
        {
            // For example, -5 fails once the value exceeds 5, 3 fails below 3, and 0 fails only
            // below 0. An empty dictionary always passes.
            if (req.Value < 0)
            {
                if (req.Key.Get() > -req.Value)
                    return false;
            }
            else
            {
                if (req.Key.Get() < req.Value)
                    return false;
            }
        }

        return true;
    }
}
