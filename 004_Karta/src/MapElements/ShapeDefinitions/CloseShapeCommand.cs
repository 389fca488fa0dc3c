#region Using Directives

using System;
using Valtenor.Geometry;
using Valtenor.MapProjections;

#endregion

namespace Karta.MapElements.ShapeDefinitions
{
  /// <summary>
  /// Command that closes the current shape.
  /// </summary>
  public class CloseShapeCommand : IShapeDefinitionCommand
  {
    /// <summary>
    /// Gets the type of this command.
    /// </summary>
    public ShapeDefinitionCommandType CommandType
    {
      get
      {
        return ShapeDefinitionCommandType.CloseShape;
      }
    }

    /// <summary>
    /// Gets the bounds of the geographical shape this shape definition command instance defines.
    /// </summary>
    /// <value>The shape bounds.</value>
    public Bounds2 ShapeBounds
    {
      // Closing a shape adds no geometry, so it contributes no bounds.
      get { return null; }
    }

    /// <summary>
    /// Gets a value indicating whether this command moves the drawing pen to a new point.
    /// </summary>
    /// <value><c>true</c> if command moves the drawing pen to a new point; otherwise, <c>false</c>.</value>
    public bool MovesPen
    {
      // Closing does not count as moving the pen to a new point.
      get { return false; }
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // Matches the token ShapeDefinitionWriter emits for this command.
      return "Z";
    }
  } // CloseShapeCommand
} // Karta.MapElements.ShapeDefinitions
