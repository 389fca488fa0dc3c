/*
 * Serializes a sequence of shape definition commands into a compact text form, one token per
 * command with a semicolon after each. ShapeDefinitionToString checks each command's concrete type
 * and hands it to a private writer that appends a letter code and its arguments. Numbers are
 * formatted with the invariant culture, so the output is the same on any locale. For example, a
 * move to (1,2), a line to (3,4) and a close give "M:1,2;L:3,4;Z;".
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Valtenor.Geometry;

#endregion

namespace Karta.MapElements.ShapeDefinitions
{
  /// <summary>
  /// Used to serialize shape definitions to strings.
  /// </summary>
  public static class ShapeDefinitionWriter
  {
    /// <summary>
    /// Converts the shapedefinition to string.
    /// </summary>
    /// <param name="commands">The commands.</param>
    /// <returns></returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
    public static string ShapeDefinitionToString(IEnumerable<IShapeDefinitionCommand> commands)
    {
      StringBuilder s = new StringBuilder();
      
      foreach (IShapeDefinitionCommand command in commands)
      {
        if (command is CloseShapeCommand)
        {
          WriteCloseShapeCommand(s);
        }
        else if (command is ShapeArcCommand)
        {
          WriteShapeArcCommand(s, (ShapeArcCommand)command);
        }
        else if (command is ShapeFillColorCommand)
        {
          WriteShapeFillColorCommand(s, (ShapeFillColorCommand)command);
        }
        else if (command is ShapeLineToCommand)
        {
          WriteShapeLineToCommand(s, (ShapeLineToCommand)command);
        }
        else if (command is ShapeMoveToCommand)
        {
          WriteShapeMoveToCommand(s, (ShapeMoveToCommand)command);
        }
        else if (command is ShapePenColorCommand)
        {
          WriteShapePenColorCommand(s, (ShapePenColorCommand)command);
        }
        else if (command is ShapePenStyleCommand)
        {
          WriteShapePenStyleCommand(s, (ShapePenStyleCommand)command);
        }
        else if (command is ShapePenWidthCommand)
        {
          WriteShapePenWidthCommand(s, (ShapePenWidthCommand)command);
        }
        else
        {
          // A command of any type not checked above stops serialization with this exception, and
          // the partial text is discarded.
          throw new InvalidOperationException();
        }

        // The separator follows every command, including the last, so non-empty output always ends
        // with ';' and no commands give an empty string.
        s.Append(';');
      }

      return s.ToString();
    } // ShapeDefinitionToString

    private static void WriteCloseShapeCommand(StringBuilder s)
    {
      s.Append("Z");
    }

    private static void WriteShapeArcCommand(StringBuilder s, ShapeArcCommand command)
    {
      s.AppendFormat(CultureInfo.InvariantCulture, "A:{0},{1},{2},{3}", command.RX, command.RY, command.X, command.Y);
    }

    private static void WriteShapeFillColorCommand(StringBuilder s, ShapeFillColorCommand command)
    {
      if (command.Color.HasValue)
      {
        GisColor c = new GisColor(command.Color.Value);
        s.AppendFormat(CultureInfo.InvariantCulture, "F:{0}", c.ToRgbString());

        // Opacity is written only when it is not almost 1, so a fully opaque colour is just "F:"
        // plus the RGB string, and a half-opaque one adds ",0.5".
        if (!command.Opacity.AlmostEquals(1))
        {
          s.AppendFormat(CultureInfo.InvariantCulture, ",{0}", command.Opacity);
        }
      }
      else
      {
        // A colour with no value writes "none" and leaves out the opacity.
        s.Append("F:none");
      }
    } // WriteShapeFillColorCommand

    private static void WriteShapeLineToCommand(StringBuilder s, ShapeLineToCommand command)
    {
      s.Append("L:");
      // comma starts as null, which AppendFormat writes as nothing, so the first point has no
      // leading separator. Every later point is preceded by a comma, giving a flat list such as
      // "L:1,2,3,4" for points (1,2) and (3,4).
      string comma = null;
      command.Points.ForEachPoint((x, y) =>
      {
        s.AppendFormat(CultureInfo.InvariantCulture, "{0}{1},{2}", comma, x, y);
        comma = ",";
      });
    } // WriteShapeLineToCommand

    private static void WriteShapeMoveToCommand(StringBuilder s, ShapeMoveToCommand command)
    {
      s.AppendFormat(CultureInfo.InvariantCulture, "M:{0},{1}", command.X, command.Y);
    }

    private static void WriteShapePenColorCommand(StringBuilder s, ShapePenColorCommand command)
    {
      if (command.Color.HasValue)
      {
        GisColor c = new GisColor(command.Color.Value);
        s.AppendFormat(CultureInfo.InvariantCulture, "P:{0}", c.ToRgbString());

        // Same opacity rule as the fill colour, under the "P:" code.
        if (!command.Opacity.AlmostEquals(1))
        {
          s.AppendFormat(CultureInfo.InvariantCulture, ",{0}", command.Opacity);
        }
      }
      else
      {
        s.Append("P:none");
      }
    }

    private static void WriteShapePenStyleCommand(StringBuilder s, ShapePenStyleCommand command)
    {
      // The style is written as its enum member name in lower case.
      s.AppendFormat(CultureInfo.InvariantCulture, "PS:{0}", command.Style.ToString().ToLowerInvariant());
    }

    private static void WriteShapePenWidthCommand(StringBuilder s, ShapePenWidthCommand command)
    {
      s.AppendFormat(CultureInfo.InvariantCulture, "PW:{0}", command.Width);
    }
  } // ShapeDefinitionWriter
} // Karta.MapElements.ShapeDefinitions
