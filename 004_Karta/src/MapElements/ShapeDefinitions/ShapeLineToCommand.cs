/*
 * Holds a line-to command as an ordered list of points, built with AddPoint or AddPointsFrom. Its
 * bounds, its largest coordinate magnitude and its text form are all derived from those points.
 */
using System;
using System.Globalization;
using Valtenor.Geometry;

namespace Karta.MapElements.ShapeDefinitions
{
	public class ShapeLineToCommand : IShapeDefinitionCommand
	{
		private readonly PointF2List points = new PointF2List(0);

		public ShapeDefinitionCommandType CommandType
		{
			get { return ShapeDefinitionCommandType.LineTo; }
		}

		public Bounds2 ShapeBounds
		{
			get { return new Bounds2(Points); }
		}

		/// <summary>
		/// Returns the largest absolute x or y over all points, or null when there are none; the
		/// points (3,-7) and (5,2) give 7.
		/// </summary>
		public float? MaxCoordinate
		{
			get
			{
				if (points.PointsCount == 0)
				{
					return null;
				}

				float max = int.MinValue;
				points.ForEachPoint((x, y) =>
					{
						if (Math.Abs(x) > max)
						{
							max = Math.Abs(x);
						}

						if (Math.Abs(y) > max)
						{
							max = Math.Abs(y);
						}
					});

				return max;
			}
		}

		public bool MovesPen
		{
			get { return true; }
		}

		public IPointF2List Points
		{
			get { return points; }
		}

		public void AddPoint(float x, float y)
		{
			points.AddPoint(x, y);
		}

		public void AddPointsFrom(ShapeLineToCommand command)
		{
			points.AddPoints(command.points);
		}

		/// <summary>
		/// Writes all points as one flat list, such as 'l:3,-7,5,2', which the parser reads back as
		/// pairs.
		/// </summary>
		public override string ToString()
		{
			var s = new System.Text.StringBuilder();
			s.Append("l:");
			bool firstPoint = true;
			points.ForEachPoint((x, y) =>
				{
					if (!firstPoint)
					{
						s.Append(',');
					}

					s.AppendFormat(CultureInfo.InvariantCulture, "{0},{1}", x, y);
					firstPoint = false;
				});

			return s.ToString();
		}
	}
}
