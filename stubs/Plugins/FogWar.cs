// Stand-in for the fog-of-war asset's csFogWar: a level grid of empty and obstacle tiles laid on
// the x-z plane from levelMidPoint, and the conversions between level cells and world positions.
using System;
using UnityEngine;

public class csFogWar : MonoBehaviour
{
    /// <summary>A tile: 0 empty, 1 obstacle; compares with an enum by its number.</summary>
    public struct Tile
    {
        public int state;
        public static bool operator ==(Tile t, Enum e) => t.state == Convert.ToInt32(e);
        public static bool operator !=(Tile t, Enum e) => !(t == e);
        public override bool Equals(object o) => o is Tile t && t.state == state;
        public override int GetHashCode() => state;
    }

    public class LevelData
    {
        readonly Tile[][] columns;
        public int levelDimensionX => columns.Length;
        public int levelDimensionY => columns.Length == 0 ? 0 : columns[0].Length;
        public LevelData(int x, int y)
        {
            columns = new Tile[x][];
            for (int i = 0; i < x; i++) columns[i] = new Tile[y];
        }
        public Tile[] this[int x] => columns[x];
    }

    public LevelData levelData = new LevelData(0, 0);
    public Vector3 levelMidPoint;
    public float unitScale = 1;

    public Vector3 GetWorldVector(Vector2Int level) => new Vector3(
        (level.x - levelData.levelDimensionX / 2) * unitScale + levelMidPoint.x, 0, (level.y - levelData.levelDimensionY / 2) * unitScale + levelMidPoint.z);

    public Vector2Int WorldToLevel(Vector3 world) => new Vector2Int(
        Mathf.RoundToInt((world.x - levelMidPoint.x) / unitScale) + levelData.levelDimensionX / 2,
        Mathf.RoundToInt((world.z - levelMidPoint.z) / unitScale) + levelData.levelDimensionY / 2);

    public bool CheckLevelGridRange(Vector2Int level) =>
        level.x >= 0 && level.x < levelData.levelDimensionX && level.y >= 0 && level.y < levelData.levelDimensionY;
}
