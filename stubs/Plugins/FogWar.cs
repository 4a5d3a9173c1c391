// Stand-in for the fog-of-war asset's csFogWar: a level grid of empty and obstacle tiles laid on
// the x-z plane around levelMidPoint, the conversions between level cells and world positions, and
// the asset's update: each frame the game's Shadowcaster (found by name, as it lives in the game)
// reveals the cells in sight of the revealer, and the fog's colours are kept for the screen.
using System;
using System.Linq;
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
    public Transform levelMidPoint;
    public float unitScale = 1;
    public Transform revealer;
    public int sightRange;
    public float fogPlaneAlpha = 1;

    dynamic shadowcaster;
    /// <summary>The fog's colours, a texel a cell: clear where revealed.</summary>
    public Color[] fogColors { get; private set; } = new Color[0];
    public int RevealedCount => fogColors.Count(c => c.a == 0);

    Vector3 MidPoint => levelMidPoint ? levelMidPoint.position : Vector3.zero;

    public Vector3 GetWorldVector(Vector2Int level) => new Vector3(
        (level.x - levelData.levelDimensionX / 2) * unitScale + MidPoint.x, 0, (level.y - levelData.levelDimensionY / 2) * unitScale + MidPoint.z);

    public Vector2Int WorldToLevel(Vector3 world) => new Vector2Int(
        Mathf.RoundToInt((world.x - MidPoint.x) / unitScale) + levelData.levelDimensionX / 2,
        Mathf.RoundToInt((world.z - MidPoint.z) / unitScale) + levelData.levelDimensionY / 2);

    public bool CheckLevelGridRange(Vector2Int level) =>
        level.x >= 0 && level.x < levelData.levelDimensionX && level.y >= 0 && level.y < levelData.levelDimensionY;

    void Start()
    {
        shadowcaster = Activator.CreateInstance(Resources.FindType("Shadowcaster"));
        shadowcaster.Initialize(this);
    }

    void Update()
    {
        if (!revealer) return;
        shadowcaster.ResetTileVisibility();
        shadowcaster.ProcessLevelData(WorldToLevel(revealer.position), sightRange);
        fogColors = shadowcaster.fogField.GetColors(fogPlaneAlpha);
    }
}
