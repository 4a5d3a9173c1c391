/*
 * A turning road part that starts along one axis and ends along the other. Its heading is
 * interpolated between the start and end headings, while its position is a straight lerp between
 * its end points.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathPartRound : PathPart
{
    /// <summary>
    /// Maps an x heading to the z heading that counts as a right turn from it.
    /// </summary>
    private static Dictionary<Quaternion, Quaternion> rightRotation;
    
    
    private Quaternion startDirection;
    private Quaternion endDirection;
    private Vector3[] positions;
    private bool isLeft;
    public override float Weght => isLeft ? 0.01f : 0.25f;

    static PathPartRound()
    {
        rightRotation = new Dictionary<Quaternion, Quaternion>();
        rightRotation.Add(up, right);
        rightRotation.Add(down, left);
    }

    public PathPartRound(List<PathInteraction> cars, Vector3 start, Vector3 end, bool isLeft, bool IsCrossway = false) : base(cars, IsCrossway)
    {
        this.isLeft = isLeft;
        var delta = end - start;
        var vertical = GetVerticalRotation(delta);
        var horisontal = GetHorisontalRotation(delta);
        // The final isRight is true exactly when the pair check matches isLeft. True starts along
        // the x heading and ends along z; false does the reverse. The lookup needs a nonzero
        // delta.x. For example, a delta of (1,0,1) with isLeft true starts up and ends right.
        var isRight = rightRotation[vertical] == horisontal;
        isRight = !(isRight ^ isLeft);
        startDirection = isRight ? vertical   : horisontal;
        endDirection   = isRight ? horisontal : vertical;
        // Quarter-circle arc length with radius |delta.x|; for example, 1.6 gives about 2.51.
        length = Mathf.Abs(delta.x) * Mathf.PI / 2;
        positions = new Vector3[] { start, end };
    }

    /// <summary>
    /// Has only two positions, so div is 1. A p below 1 lerps between them, and a p of exactly 1
    /// returns the end point.
    /// </summary>
    public override Vector3 GetPosition(float p)
    {
        var div = (positions.Length - 1);
        p *= div;
        int I = (int)p;
        if (I != div)
        {
            return Vector3.Lerp(positions[I], positions[I + 1], p - I);
        }
        return positions[I];
    }

    public override Quaternion GetDirection(float p)
    {
        return Quaternion.Lerp(startDirection, endDirection, p);
    }

    public override Vector3 GetStartPosition()
    {
        return positions[0];
    }

    public override Vector3 GetEndPosition()
    {
        return positions[positions.Length - 1];
    }
}
