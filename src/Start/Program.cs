/*
 * The start: registers the scenes in build order and hands over to the player, which loads the
 * first scene and runs frames, reading console commands between them.
 */
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Player.Run(System.Console.In, System.Console.Out);
    }
}
