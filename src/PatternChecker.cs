/*
 * After a plan is placed, finds simple patterns that may now match and applies them in order of
 * their index in the global pattern list. The first Check builds the indexed list and the queue,
 * then drains the queue. allPatterns is non-null only while draining, so a Check made during that
 * time only adds candidates to the same queue. Emptying the queue resets allPatterns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PatternChecker
{
    /// <summary>
    /// index is the pattern's priority (its place in the list), position is the board spot to test,
    /// and self is the pattern.
    /// </summary>
    public struct IndexContainer<T>
    {
        public int index;
        public Vector2Int position;
        public T self;
        public IndexContainer(int index, Vector2Int position, T self)
        {
            this.index = index;
            this.self = self;
            this.position = position;
        }

        public IndexContainer<T> SetPosition(Vector2Int pos)
        {
            return new IndexContainer<T>(index, pos, self);
        }
    }

    private static List<IndexContainer<SimplePattern>> allPatterns;
    private static List<IndexContainer<SimplePattern>> queue;
    public static void Check(Dictionary<Vector2Int, Cell> city, Vector2Int position, IEnumerable<ConstructionPlan.OffsetTypePair> planIterator)
    {
        if(allPatterns != null)
        {
            AddNewPatternToQueue(city, position, planIterator);
            return;
        }
        allPatterns = AddIndex(PatternSystem.GetSimplePatterns()).ToList();
        // OrderBy is stable, so candidates with the same index keep plan order.
        queue = GetAllPatterns(city, position, planIterator).OrderBy((i) => i.index).ToList();
        CheckStart(city);
    }

    private static IEnumerable<IndexContainer<SimplePattern>> GetAllPatterns(Dictionary<Vector2Int, Cell> city, Vector2Int position, IEnumerable<ConstructionPlan.OffsetTypePair> planIterator)
    {
        city.TryGetValue(position, out var cell);
        // Every pattern is tried at each plan offset, but kept only if its center type matches the
        // cell at the placement position.
        return planIterator
            .SelectMany((p) => GetAllPatterns(position + p.Offset))
            .Where((p) => ZeroCheckPattern(cell, p.self));
    }

    private static IEnumerable<IndexContainer<SimplePattern>> GetAllPatterns(Vector2Int position)
    {
        return allPatterns.Select((p) => p.SetPosition(position));
    }

    private static bool ZeroCheckPattern(Cell cell, SimplePattern simplePattern)
    {
        return Contains(cell, simplePattern.GetCenter());
    }
    private static bool CheckPattern(Dictionary<Vector2Int, Cell> city, Vector2Int position, SimplePattern simplePattern)
    {
        return CheckPattern(city, position, simplePattern.GetOffsetValuePair());
    }
    public static bool CheckPattern(Dictionary<Vector2Int, Cell> city, Vector2Int position, IEnumerable<ConstructionPlan.OffsetTypePair> OffsetTypePairs)
    {
        foreach (var item in OffsetTypePairs)
        {
            city.TryGetValue(position + item.Offset, out var cell);
            if (!Contains(cell, item.Type))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A null type is a wildcard; a missing cell fails any non-null type.
    /// </summary>
    private static bool Contains(Cell cell, BuildingType type)
    {
        if (type == null)
        {
            return true;
        }
        if (cell == null)
        {
            return false;
        }
        return type.Contains(cell);
    }

    private static void AddNewPatternToQueue(Dictionary<Vector2Int, Cell> city, Vector2Int position, IEnumerable<ConstructionPlan.OffsetTypePair> planIterator)
    {
        // The candidates are re-sorted after appending, so new ones interleave by index with those
        // still waiting.
        queue = queue.Concat(GetAllPatterns(city, position, planIterator)).OrderBy((i) => i.index).ToList();
    }
    private static void CheckStart(Dictionary<Vector2Int, Cell> city)
    {
        while (queue.Count > 0)
        {
            var patternPair = queue[0];
            // The candidate is removed before it is applied, so any nested append sees the
            // shortened queue.
            queue.RemoveAt(0);
            TryApplyPattern(city, patternPair.position, patternPair.self);
        }
        // The next Check rebuilds the list from PatternSystem, picking up patterns registered
        // since.
        allPatterns = null;
    }
    private static void TryApplyPattern(Dictionary<Vector2Int, Cell> city, Vector2Int position, SimplePattern simplePattern)
    {
        // The check runs again at dequeue time because earlier applications may have changed the
        // city.
        if (CheckPattern(city, position, simplePattern))
        {
            ApplyPattern(city, position, simplePattern);
        }
    }

    private static void ApplyPattern(Dictionary<Vector2Int, Cell> city, Vector2Int position, SimplePattern simplePattern)
    {
        BuildingManager.ApplyPattern(position, simplePattern);
        simplePattern.BasePattern.Apply(position);
        // Each sub-pattern is tried at every effect offset of the parent and applied at once,
        // recursively, rather than queued.
        foreach (var subSchema in simplePattern.BasePattern.GetAllSubPatterns())
        {
            foreach (var item in simplePattern.GetOffsetEffectPair())
            {
                TryApplyPattern(city, item.Offset + position, subSchema);
            }
        }
    }

    private static IEnumerable<IndexContainer<T>> AddIndex<T>(IEnumerable<T> seqennce)
    {
        var g = seqennce.GetEnumerator();
        for (var i = 0; g.MoveNext(); i++)
        {
            yield return new IndexContainer<T>(i, Vector2Int.zero, g.Current);
        }
    }
}
