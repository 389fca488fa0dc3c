/*
 * Describes a shape built from shape definition commands plus an X and a Y scale. Its bounds are
 * the union of the commands' bounds, inflated by the two scale values. They are computed on the
 * first read and cached.
 */
using System.Collections.Generic;
using Karta.MapElements.ShapeDefinitions;
using Valtenor.Geometry;

namespace Karta.Painting.Shapes
{
	public class CustomShape : ShapeBase
	{
		private List<IShapeDefinitionCommand> commands = new List<IShapeDefinitionCommand>();
		private float xScale;
		private float yScale;
		private Bounds2 shapeBounds;

		public CustomShape(float xScale, float yScale, params IShapeDefinitionCommand[] commands)
		{
			this.XScale = xScale;
			this.YScale = yScale;
			this.commands.AddRange(commands);
		}

		public CustomShape(float xScale, float yScale, IEnumerable<IShapeDefinitionCommand> commands)
		{
			this.XScale = xScale;
			this.YScale = yScale;
			this.commands.AddRange(commands);
		}

		public IList<IShapeDefinitionCommand> Commands
		{
			get { return commands; }
		}

		public float XScale
		{
			get { return xScale; }
			set { xScale = value; }
		}

		public float YScale
		{
			get { return yScale; }
			set { yScale = value; }
		}

		public override Bounds2 ShapeBounds
		{
			get
			{
				// The cache is never cleared, so any change to Commands, XScale or YScale after
				// the first read leaves the returned bounds as they were.
				if (shapeBounds == null)
				{
					shapeBounds = new Bounds2();

					foreach (IShapeDefinitionCommand command in commands)
					{
						Bounds2 cmdBounds = command.ShapeBounds;
						// A command whose bounds are null adds nothing to the union.
						if (cmdBounds != null)
						{
							shapeBounds.ExtendWith(cmdBounds);
						}
					}

					// The union is inflated once, after all commands are added, so the scale
					// values act on the whole box and not on each command's box.
					shapeBounds = shapeBounds.InflateBy(xScale, yScale);
				}

				return shapeBounds;
			}
		}
	}
}
