/*
 * TrackedTriangle is a Triangle that, on update, passes itself to the GreedySubdivision's
 * scanTriangle, and stores an integer x,y candidate point for later reading. Without a tag, the
 * constructor uses GreedySubdivision.NotInHeap.
 */
using System.Runtime;
using Valtenor.Geometry;
using QuikGraph;

namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
  public class TrackedTriangle : Triangle
  {
    public TrackedTriangle(Edge e, int t)
      : base(e, t)
    {
    }

    public TrackedTriangle(Edge e)
      : base(e, GreedySubdivision.NotInHeap)
    {
    }

    /// <summary>
    /// Throws InvalidCastException if the subdivision is not a GreedySubdivision.
    /// </summary>
    public override void update(Subdivision s)
    {
      ((GreedySubdivision)s).scanTriangle(this);
    }

    private int sx;
    private int sy;

    public void setCandidate(int x, int y, float importance)
    {
      this.sx = x;
      this.sy = y;
    }
    
    public void getCandidate(out int x, out int y)
    {
      x = this.sx;
      y = this.sy;
    }
  }
}
