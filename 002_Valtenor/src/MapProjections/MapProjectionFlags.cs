using System;

namespace Valtenor.MapProjections
{
  /// <summary>
  /// Properties of a map projection.
  /// </summary>
  [Flags]
  public enum MapProjectionFlags
  {
    None = 0,
    HasForwardProject = 1,
    HasBackwardProject = 2,
    Cylindrical = 4,
    /// <summary>
    /// Covers the whole globe.
    /// </summary>
    Global = 8,
  }
}
