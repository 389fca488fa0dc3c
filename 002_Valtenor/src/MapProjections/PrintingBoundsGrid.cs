/*
 * Stores horizontal and vertical grid positions, copying both sequences into new lists at
 * construction. The exposed lists are those copies, and callers can change them.
 */
using System.Collections.Generic;

namespace Valtenor.MapProjections
{
  public class PrintingBoundsGrid
  {
    public PrintingBoundsGrid(IEnumerable<double> horizontalPositions, IEnumerable<double> verticalPositions)
    {
      this.horizontalPositions = new List<double>(horizontalPositions);
      this.verticalPositions = new List<double>(verticalPositions);
    }

    public IList<double> HorizontalPositions
    {
      get { return this.horizontalPositions; }
    }
    public IList<double> VerticalPositions
    {
      get { return this.verticalPositions; }
    }

    private List<double> horizontalPositions;
    private List<double> verticalPositions;
  }
}
