/*
 * Builds a four-armed crossway from four copies of one corner layout, each turned a quarter turn
 * more about the vertical axis and moved to the crossway's position. Joining the corners in a ring
 * links each corner's straight-on exit and left turn to the next corner. Each arm pairs one
 * corner's entry lane with the previous corner's exit and is keyed by world direction. TryConnect
 * lays chains of straight parts in both directions between facing arms of two crossways, and
 * TryDisconect blocks exits. GetValidDirections gives PathInteraction the exit headings a car can
 * take.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Crossway
{
    /// <summary>
    /// Pairs the lane entering from one arm with the lane leaving toward the same arm. IsConnected
    /// marks that arm as joined to a neighbour.
    /// </summary>
    private class InOut
    {
        public PathPart In;
        public PathPart Out;
        public bool IsConnected;

        public InOut(PathPart _in, PathPart _out)
        {
            In = _in;
            Out = _out;
            IsConnected = false;
        }
    }

    private Vector3 position;
    /// <summary>
    /// Keyed by unit direction and looked up with normalized position deltas, so neighbouring
    /// crossways must lie exactly along an axis or the indexer throws.
    /// </summary>
    private Dictionary<Vector3, InOut> InOuts = new Dictionary<Vector3, InOut>(4);
    /// <summary>
    /// Counts the arms that have been disconnected. Only the first three calls block their exit, so
    /// the fourth arm keeps its exit open.
    /// </summary>
    private int DisconectPathCount;

    internal PathPart GetAnyIn()
    {
        return InOuts[Vector3.right].In;
    }

    /// <summary>
    /// One corner in local space. The entry from below either goes straight up or turns right. The
    /// lane from the left and the right turn both feed the exit to the right.
    /// </summary>
    private struct Intersection
    {
        private PathPart bottomIn;
        private PathPart upOut;
        private PathPart rightTurn;
        private PathPart leftTurn;
        private PathPart leftIn;
        private PathPart rightOut;

        public PathPart GetIn => bottomIn;
        public PathPart GetOut => rightOut;

        public Intersection(System.Func<Vector3, Vector3> toWorld) {
            // The corner's crossway parts all share this list, so a car listed on one of them
            // occupies them all; Eqval compares this shared list. bottomIn gets its own list.
            List<PathInteraction> cars = new List<PathInteraction>();
            // With radii 0.8 and length 2.5 the points are: leftDown (0,0,-0.8), leftUp
            // (1.6,0,-0.8), rightUp (4.1,0,-0.8), rightDown (0.8,0,0), upLeft (0.8,0,-1.6) and
            // downLeft (0.8,0,-4.1). A two-argument Vector3 sets z to 0.
            Vector3 leftDown = new Vector3(0, 0, -InnerRadius);
            Vector3 leftUp = leftDown + new Vector3(InnerRadius + OtherRadius, 0);
            Vector3 rightUp = leftUp + new Vector3(PartLength, 0);
            Vector3 rightDown = new Vector3(InnerRadius, 0);
            Vector3 upLeft = rightDown + new Vector3(0, 0, -InnerRadius - OtherRadius);
            Vector3 downLeft = upLeft + new Vector3(0, 0, -PartLength);

            // bottomIn is not a crossway part and has its own car list, so a car waiting on it
            // does not occupy the corner.
            bottomIn = new PathPartStrait(new List<PathInteraction>(), toWorld(downLeft), toWorld(upLeft));
            upOut = new PathPartStrait(cars, toWorld(upLeft), toWorld(rightDown), true);
            
            rightTurn = new PathPartRound(cars, toWorld(upLeft), toWorld(leftUp), false, true);
            leftTurn = new PathPartRound(cars, toWorld(leftDown), toWorld(rightDown), true, true);

            leftIn = new PathPartStrait(cars, toWorld(leftDown), toWorld(leftUp), true);
            rightOut = new PathPartStrait(cars, toWorld(leftUp), toWorld(rightUp), true);
            
            bottomIn.AddNext(upOut);
            bottomIn.AddNext(rightTurn);
            
            leftIn.AddNext(rightOut);
            rightTurn.AddNext(rightOut);
        }
        
        /// <summary>
        /// Because Intersection is a struct, right is a copy, but its fields point to the same
        /// PathPart objects. The AddNext calls therefore change the shared graph.
        /// </summary>
        public void Connect(Intersection left)
        {
            var right = this;
            right.upOut.AddNext(left.leftIn);
            right.upOut.AddNext(left.leftTurn);
            right.leftTurn.AddNext(left.leftIn);
            right.leftTurn.AddNext(left.leftTurn);
        }
    }

    public Crossway(Vector3 position)
    {
        this.position = position;
        // Slot 0 holds a copy of slot 4, so the loop links corners 4→1, 1→2, 2→3 and 3→4.
        Intersection[] allCorners = new Intersection[5];
        allCorners[1] = new Intersection(Identity);
        allCorners[2] = new Intersection(TrurnLeft);
        allCorners[3] = new Intersection(TrurnAround);
        allCorners[4] = new Intersection(TrurnRight);
        allCorners[0] = allCorners[4];
        for(int i = 0; i < 4; i++)
        {
            allCorners[i].Connect(allCorners[i + 1]);
        }

        var directions = new Vector3[] {
            Vector3.back,
            Vector3.right,
            Vector3.forward,
            Vector3.left
        };
        // Arm i takes its entry from corner i+1 and its exit from corner i. For example,
        // Vector3.back gets corner 1's bottomIn and corner 4's rightOut.
        for (int i = 0; i < 4; i++)
        {
            InOuts.Add(directions[i],
                new InOut(
                    allCorners[i + 1].GetIn,
                    allCorners[i].GetOut)
                );
            // Only entry lanes get Crossway set. Reaching one is what makes PathInteraction pick a
            // new target direction.
            allCorners[i + 1].GetIn.Crossway = this;
        }
    }
    
    /// <summary>
    /// Lists the end headings of exits that are connected and valid, skipping the arm whose entry
    /// lane is from. An empty result makes the car take the first valid next part.
    /// </summary>
    public Quaternion[] GetValidDirections(PathPart from)
    {
        return InOuts
            .Select(pair => pair.Value)
            .Where(IO => IO.In != from)
            .Where(IO => IO.IsConnected && IO.Out.IsValid)
            .Select(IO => IO.Out.GetDirection(1))
            .ToArray();
    }

    /// <summary>
    /// Checks first that the other crossway's exit facing this one is not blocked, then disconnects
    /// this side, then the other side.
    /// </summary>
    public bool TryDisconect(Crossway other)
    {
        Vector3 deltaPosition = other.position - position;
        Vector3 direction = deltaPosition.normalized;
        if(other.InOuts[-direction].Out.GetBlock() || !TryDisconect(direction))
        {
            return false;
        }
        if (!other.TryDisconect(-direction))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Fails without counting if the exit is already blocked.
    /// </summary>
    private bool TryDisconect(Vector3 direction)
    {
        PathPart next = InOuts[direction].Out;
        if (next.GetBlock())
        {
            return false;
        }
        DisconectPathCount++;
        if(DisconectPathCount < 4)
            next.SetBlock();
        return true;
    }

    /// <summary>
    /// Sizes of the corner layout in world units. PartLength also sets the length the straight
    /// pieces between crossways aim for.
    /// </summary>
    private static float InnerRadius = 0.8f; 
    private static float OtherRadius = 0.8f; 
    private static float PartLength = 2.5f; 

    /// <summary>
    /// Fails if either facing arm is already connected. Otherwise it marks both arms and lays lanes
    /// in both directions.
    /// </summary>
    public bool TryConnect(Crossway second)
    {
        var first = this;
        var deltaPosition = second.position - first.position;
        var direction = deltaPosition.normalized;
        var firstInOut = first.InOuts[direction];
        var secondInOut = second.InOuts[-direction];
        if (firstInOut.IsConnected || secondInOut.IsConnected)
        {
            return false;
        }
        firstInOut.IsConnected = secondInOut.IsConnected = true;
        Connect(firstInOut, secondInOut);
        return true;
    }

    private void Connect(InOut a, InOut b)
    {
        Connect(a.Out, b.In);
        Connect(b.Out, a.In);
    }

    /// <summary>
    /// Divides the gap into count equal straight pieces, each at least PartLength long. For
    /// example, a gap of 6 gives count 2 and two pieces of 3. Each piece has its own car list and
    /// is not a crossway part.
    /// </summary>
    private void Connect(PathPart start, PathPart end)
    {
        var prev = start.GetEndPosition();
        var next = end.GetStartPosition();
        
        int count = (int)((next - prev).magnitude / PartLength);
        var delta = (next - prev) / count;
        var part = start;
        for (int i = 0; i < count; i++)
        {
            var mid = new PathPartStrait(new List<PathInteraction>(), prev, prev + delta);
            prev += delta;
            part.AddNext(mid);
            part = mid;
        }
        part.AddNext(end);
    }

    private void Disconnect(PathPart start, PathPart end)
    {
        var disconnect = start.NextPaths.First();
        while(disconnect != end)
        {
            var next = start.NextPaths.First();
            disconnect.RemovePath(next);
            disconnect = next;
        }
    }

    /// <summary>
    /// Local-to-world mappings used by Intersection. Each turns the point by a quarter-turn step
    /// about the vertical axis and then adds the crossway position. TrurnLeft maps (1,0,0) to
    /// (0,0,1).
    /// </summary>
    private Vector3 Identity(Vector3 a)
    {
        return a + position;
    }
    private Vector3 TrurnLeft(Vector3 a)
    {
        return Identity(new Vector3(-a.z, 0, a.x));
    }
    private Vector3 TrurnAround(Vector3 a)
    {
        return Identity(-a);
    }
    private Vector3 TrurnRight(Vector3 a)
    {
        return Identity(new Vector3(a.z, 0, -a.x));
    }
}
