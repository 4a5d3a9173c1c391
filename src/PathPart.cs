/*
 * Base class for every road segment in the car path graph. It holds the links to following parts,
 * a block flag, and a car list that several parts may share. It also turns distance travelled into
 * progress from 0 to 1. Subclasses give the shape through position and direction at a given
 * progress. Removing a car renumbers the remaining cars through PathInteraction.SetIndex.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class PathPart
{
    private List<PathInteraction> carInteractions;
    private bool isBlock;
    protected float length;
    public bool IsRemovedFlag;
    private List<PathPart> nextParts = new List<PathPart>();

    /// <summary>
    /// Headings per axis: up for +x, down for -x, right for +z, left for -z. non means the tested
    /// component of the delta is zero.
    /// </summary>
    protected static Quaternion up       = Quaternion.identity;
    protected static Quaternion right    = Quaternion.Euler(0, -90, 0);
    protected static Quaternion down     = Quaternion.Euler(0, 180, 0);
    protected static Quaternion left     = Quaternion.Euler(0, 90, 0);
    protected static Quaternion non      = Quaternion.Euler(0, 0, -180);

    public abstract float Weght { get; }
    public abstract Vector3 GetPosition(float p);
    public abstract Quaternion GetDirection(float p);
    public abstract Vector3 GetStartPosition();
    public abstract Vector3 GetEndPosition();

    public PathPart(List<PathInteraction> cars, bool isCrossway)
    {
        carInteractions = cars;
        IsCrossway = isCrossway;
        // Every part registers itself with RoadAnimator when it is built.
        RoadAnimator.AddPathPart(this);
    }

    /// <summary>
    /// Tries the x axis first, so a diagonal delta gets only its x heading, and a delta along +z
    /// alone gives right.
    /// </summary>
    protected static Quaternion GetRotation(Vector3 delta)
    {
        var result = GetVerticalRotation(delta);
        if (result != non)
        {
            return result;
        }
        return GetHorisontalRotation(delta);
    }

    protected static Quaternion GetVerticalRotation(Vector3 delta)
    {
        if (delta.x == 0)
        {
            return non;
        }
        if (delta.x > 0)
        {
            return up;
        }
        return down;
    }

    internal bool Contain(PathInteraction pathInteraction)
    {
        return carInteractions.Contains(pathInteraction);
    }

    protected static Quaternion GetHorisontalRotation(Vector3 delta)
    {
        if (delta.z == 0)
        {
            return non;
        }
        if (delta.z > 0)
        {
            return right;
        }
        return left;
    }

    /// <summary>
    /// True when both parts share the same car list, as the crossway parts of one corner do.
    /// </summary>
    internal bool Eqval(PathPart b)
    {
        return this.carInteractions == b.carInteractions;
    }

    internal void AddNext(PathPart next)
    {
        nextParts.Add(next);
    }

    /// <summary>
    /// A part is valid when it is not blocked and at least one next part is unblocked and has a
    /// next part of its own.
    /// </summary>
    public bool IsValid => !isBlock && nextParts.Any(p => p.SelfValid);
    private bool SelfValid => !isBlock && nextParts.Count > 0;

    /// <summary>
    /// Returns the car's place in the list. A car already listed keeps its place and is not added
    /// twice.
    /// </summary>
    public int AddCar(PathInteraction interaction)
    {
        var index = carInteractions.FindIndex(i => i == interaction);
        if(index >= 0)
        {
            return index;
        }
        carInteractions.Add(interaction);
        return carInteractions.Count - 1;
    }

    /// <summary>
    /// IsRemovedFlag blocks re-entry. SetIndex may call RemoveCar on this part again, and that
    /// inner call only removes the car without renumbering.
    /// </summary>
    public void RemoveCar(PathInteraction removeCar)
    {
        carInteractions.Remove(removeCar);
        if (IsRemovedFlag)
        {
            return;
        }
        IsRemovedFlag = true;
        // Goes backwards so that a car removing itself during SetIndex does not shift entries not
        // yet visited.
        for (int c = carInteractions.Count - 1; c >= 0; c--)
        {
            carInteractions[c].SetIndex(this, c);
        }
        IsRemovedFlag = false;
    }

    /// <summary>
    /// For example, with length 2, progress 0.9 and move 0.4, progress becomes 1.1 and 0.2 leftover
    /// distance is returned. Landing exactly on 1 returns 0.
    /// </summary>
    public float Progress(float move, ref float progress)
    {
        progress += move / length;
        if (progress > 1)
        {
            return (progress - 1) * length;
        }
        return 0;
    }

    public IEnumerable<PathPart> NextPaths => nextParts;

    public Crossway Crossway { get; set; }

    public bool IsCrossway { get; protected set; }

    /// <summary>
    /// Counts as empty for a car when no car is listed or that car is first, so the front car never
    /// waits on itself.
    /// </summary>
    public bool IsEmpty(PathInteraction removeCar)
    {
        return carInteractions.Count == 0 || removeCar == carInteractions[0];
    }

    internal void SetBlock()
    {
        isBlock = true;
    }

    internal bool GetBlock()
    {
        return isBlock;
    }

    internal void RemovePath(PathPart next)
    {
        nextParts.Remove(next);
    }

    /// <summary>
    /// Draws the part 14 units above the road: green when empty, yellow with one car, red with two
    /// or more, with blue added when blocked.
    /// </summary>
    public void Debug()
    {
        var color = Color.green;
        if (carInteractions.Count > 0)
        {
            color = Color.yellow;
        }
        if (carInteractions.Count > 1)
        {
            color = Color.red;
        }
        if(isBlock)
        {
            color += Color.blue;
        }
        var err = Vector3.up * 14;
        UnityEngine.Debug.DrawLine(GetStartPosition() + err, GetEndPosition() + err, color);
    }
}
