/*
 * Marks the level tiles a revealer can see as Revealed in fogField, using shadowcasting over the
 * quadrants of ECardinal. Initialize must run first: it sizes fogField to levelDimensionX columns
 * of levelDimensionY Hidden tiles and builds the QuadrantIterator that maps quadrant points to
 * level points. ProcessLevelData only adds marks, so several revealers accumulate until
 * ResetTileVisibility. In each quadrant, a queue of ColumnIterators carries a depth and a slope
 * window, which blockers narrow or split.
 */
using System.Linq;
using UnityEngine;

public class Shadowcaster
{
    public FogField fogField { get; private set; } = new FogField();

    private csFogWar fogWar;

    private QuadrantIterator quadrantIterator;

    public void Initialize(csFogWar fogWar)
    {
        this.fogWar = fogWar;
        for (int x = 0; x < fogWar.levelData.levelDimensionX; x++)
        {
            fogField.AddColumn(new LevelColumn(Enumerable.Repeat(ETileVisibility.Hidden, fogWar.levelData.levelDimensionY)));
        }
        quadrantIterator = new QuadrantIterator(fogWar);
    }

    public void ProcessLevelData(Vector2Int revealerPoint, int sightRange)
    {
        // The origin goes through the world/level conversion, but the quadrant iterator gets
        // revealerPoint as it is.
        Vector2Int revealerPointLevel = fogWar.WorldToLevel(fogWar.GetWorldVector(revealerPoint));
        RevealTile(revealerPointLevel);
        quadrantIterator.originPoint = revealerPoint;
        foreach (ECardinal cardinal in System.Enum.GetValues(typeof(ECardinal)))
        {
            quadrantIterator.cardinal = cardinal;

            var columnIterators = new System.Collections.Generic.Queue<ColumnIterator>();
            // Depth 1 with slopes -1 to 1 covers the whole quadrant wedge.
            columnIterators.Enqueue(new ColumnIterator(1, sightRange, -1f, 1f));

            while (columnIterators.Count > 0)
            {
                ColumnIterator columnIterator = columnIterators.Dequeue();
                var nextColumnWithBlocks = columnIterator.GetTiles();

                Vector2Int lastBlockInNext = new Vector2Int();
                var isFirstBlockInNext = true;

                foreach (var tileInNext in nextColumnWithBlocks)
                {
                    var currentBlockTileInNext = IsTileObstacle(tileInNext);

                    var currentEmptyTileInNext = !currentBlockTileInNext && IsTileEmpty(tileInNext);

                    // Blocking tiles are revealed even outside the slope window; other tiles only
                    // inside it.
                    if (currentBlockTileInNext || IsTileVisible(columnIterator, tileInNext))
                    {
                        RevealTileIteratively(tileInNext, sightRange);
                    }
                    if (!isFirstBlockInNext)
                    {
                        // Leaving a blocker moves the start slope to this tile, so later columns
                        // begin beyond the shadow.
                        if (IsTileObstacle(lastBlockInNext) && currentEmptyTileInNext)
                        {
                            columnIterator.startSlope = GetQuadrantSlope(tileInNext);
                        }
                        // Reaching a blocker after open tiles queues a separate iterator for the
                        // open stretch from startSlope to this tile's slope.
                        if (IsTileEmpty(lastBlockInNext) && currentBlockTileInNext && columnIterator.IsProceedable())
                        {
                            var unspottedSlope = GetQuadrantSlope(tileInNext);
                            var newColumnIterator = new ColumnIterator(columnIterator.depth, sightRange, columnIterator.startSlope, unspottedSlope);
                            newColumnIterator.ProceedIfPossible();
                            columnIterators.Enqueue(newColumnIterator);
                        }
                    }

                    lastBlockInNext = tileInNext;
                    isFirstBlockInNext = false;
                }
                //Проверка на остаток от измерения грани, прогресирование
                if (IsTileEmpty(lastBlockInNext) && columnIterator.IsProceedable())
                {
                    // The column ended on an open tile, so the same iterator is queued again to
                    // keep scanning.
                    columnIterator.ProceedIfPossible();
                    columnIterators.Enqueue(columnIterator);
                }
            }
        }
    }

    public void ResetTileVisibility()
    {
        fogField.Reset();
    }

    private void RevealTileIteratively(Vector2Int quadrantPoint, int sightRange)
    {
        Vector2Int revealedPoint = quadrantIterator.QuadrantToLevel(quadrantPoint);

        if (!fogWar.CheckLevelGridRange(revealedPoint))
            return;

        // The distance is Euclidean: with sightRange 5, (4,3) has length 5 and is revealed, while
        // (4,4) at about 5.66 is not.
        if (quadrantPoint.magnitude > sightRange)
            return;

        fogField[revealedPoint.x][revealedPoint.y] = ETileVisibility.Revealed;
    }

    private bool IsTileEmpty(Vector2Int quadrantPoint)
    {
        var levelPoint = quadrantIterator.QuadrantToLevel(quadrantPoint);

        // Off the grid counts as open; inside the grid, a Hidden levelData entry counts as open.
        if (!fogWar.CheckLevelGridRange(levelPoint))
            return true;

        return fogWar.levelData[levelPoint.x][levelPoint.y] == ETileVisibility.Hidden;
    }

    private bool IsTileObstacle(Vector2Int quadrantPoint)
    {
        var levelPoint = quadrantIterator.QuadrantToLevel(quadrantPoint);

        // Nothing blocks off the grid; inside the grid, a Revealed levelData entry blocks.
        if (!fogWar.CheckLevelGridRange(levelPoint))
            return false;

        return fogWar.levelData[levelPoint.x][levelPoint.y] == ETileVisibility.Revealed;
    }

    private bool IsTileVisible(ColumnIterator columnIterator, Vector2Int quadrantPoint)
    {
        // At depth 4 with slopes -0.5 and 0.5, only y from -2 to 2 passes.
        return quadrantPoint.y >= columnIterator.depth * columnIterator.startSlope &&
               quadrantPoint.y <= columnIterator.depth * columnIterator.endSlope;
    }

    /// <summary>
    /// For (3,2) this gives (4 - 1) / 6 = 0.5, the slope through the point half a tile below the
    /// tile's centre.
    /// </summary>
    private float GetQuadrantSlope(Vector2Int quadrantPoint)
    {
        /*
         * Вывод формулы для определения уклона:
         *   Y - ось ординат
         *   X - ось абсцисс
         *   θ - угол между горизонтальной осью и гранью октанта
         *   cosθ = X/√(X^2 + Y^2)
         *   sinθ = Y/√(X^2 + Y^2)
         *   tgθ = sinθ/cosθ = (Y/√(X^2 + Y^2)) / (X/√(X^2 + Y^2)) = Y/X
        */

        return (quadrantPoint.y * 2f - 1) / (quadrantPoint.x * 2f);
    }

    private void RevealTile(Vector2Int levelCoordinates)
    {
        // Unlike RevealTileIteratively, this reveals the origin with no distance check.
        if (!fogWar.CheckLevelGridRange(levelCoordinates))
            return;

        fogField[levelCoordinates.x][levelCoordinates.y] = ETileVisibility.Revealed;
    }
}
