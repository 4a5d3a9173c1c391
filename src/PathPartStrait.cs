/*
 * A straight road part between two points. It has one fixed heading from GetRotation, its length
 * is their distance, and its position is a linear lerp by progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathPartStrait : PathPart
{
    private Quaternion direction;
    private Vector3 start;
    private Vector3 end;
    public override float Weght => 1;

    public PathPartStrait(List<PathInteraction> cars, Vector3 start, Vector3 end, bool IsCrossway = false) : base(cars, IsCrossway)
    {
        this.start = start;
        this.end = end;
        // The heading comes from the x component first, so only deltas along an axis get a heading
        // that matches their line.
        direction = GetRotation(end - start);
        length = (start - end).magnitude;
    }

    public override Vector3 GetPosition(float p)
    {
        return Vector3.Lerp(start, end, p);
    }

    public override Quaternion GetDirection(float p)
    {
        return direction;
    }

    public override Vector3 GetStartPosition()
    {
        return start;
    }

    public override Vector3 GetEndPosition()
    {
        return end;
    }
}
