using System.IO;
using UnityEngine;

/// <summary>Feeds console commands to the game loaded in this process; gives back what they printed.</summary>
public static class Commands
{
    public static string Run(params string[] commands)
    {
        var output = new StringWriter();
        foreach (var command in commands) Player.Command(command, output);
        return output.ToString();
    }
}
