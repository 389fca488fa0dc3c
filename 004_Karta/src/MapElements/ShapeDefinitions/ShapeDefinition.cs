using System;
using System.Collections.Generic;

namespace Karta.MapElements.ShapeDefinitions
{
	/// <summary>
	/// A custom shape program: the list of shape commands (move, line, arc, close and the colour
	/// and pen settings) in the order they are drawn. Coordinates are in shape units with y
	/// pointing up; the painters scale them to the wanted size.
	/// </summary>
	public class ShapeDefinition
	{
		private static readonly ShapeDefinition empty = new ShapeDefinition();

		private readonly List<IShapeDefinitionCommand> commands = new List<IShapeDefinitionCommand>();

		/// <summary>
		/// A definition without any commands, the default of the "shape-def" rendering property.
		/// It is shared, so it must not be changed.
		/// </summary>
		public static ShapeDefinition Empty
		{
			get { return empty; }
		}

		public IList<IShapeDefinitionCommand> Commands
		{
			get { return commands; }
		}

		/// <summary>
		/// Bounds covering all the commands that have geometry, computed on each read.
		/// </summary>
		public ShapeDefinitionBounds ShapeBounds
		{
			get
			{
				ShapeDefinitionBounds bounds = new ShapeDefinitionBounds();
				foreach (IShapeDefinitionCommand command in commands)
				{
					bounds.ExtendWith(command.ShapeBounds);
				}

				return bounds;
			}
		}

		/// <summary>
		/// Checks that the commands form a shape that can be drawn and joins line-to commands
		/// that follow each other into one. The painters fail on a close with nothing drawn
		/// since the start or the last close, and a definition with nothing that moves the pen
		/// has no size to scale.
		/// </summary>
		/// <returns>The problem found, or null when the definition is fine.</returns>
		public Exception VerifyAndOptimizeDefinition()
		{
			bool anyPenMove = false;
			bool openPath = false;
			foreach (IShapeDefinitionCommand command in commands)
			{
				if (command.CommandType == ShapeDefinitionCommandType.CloseShape)
				{
					if (!openPath)
					{
						return new InvalidOperationException("Shape definition closes a shape where no shape has been drawn");
					}

					openPath = false;
				}
				else if (command.MovesPen)
				{
					anyPenMove = true;
					openPath = true;
				}
			}

			if (!anyPenMove)
			{
				return new InvalidOperationException("Shape definition does not draw anything, it needs at least one move, line or arc command");
			}

			MergeConsecutiveLineToCommands();
			return null;
		}

		/// <summary>
		/// Writes the definition in the text form the parser reads.
		/// </summary>
		public override string ToString()
		{
			return ShapeDefinitionWriter.ShapeDefinitionToString(commands);
		}

		private void MergeConsecutiveLineToCommands()
		{
			for (int i = commands.Count - 1; i > 0; i--)
			{
				ShapeLineToCommand previous = commands[i - 1] as ShapeLineToCommand;
				ShapeLineToCommand current = commands[i] as ShapeLineToCommand;
				if (previous != null && current != null)
				{
					previous.AddPointsFrom(current);
					commands.RemoveAt(i);
				}
			}
		}
	}
}
