using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Karta.MapElements.ShapeDefinitions;
using Karta.Painting.Shapes;

namespace Karta.Painting.Gdi
{
	/// <summary>
	/// Paints a custom shape's command list on a GDI+ Graphics, the GDI twin of
	/// SvgCustomShapePainter: the commands are turned into paths once, each with the brush and pen
	/// that were current when it was finished, and PaintShape draws them under the Graphics'
	/// current transform, so it can be called once per placement. Shape y coordinates point up,
	/// so they are negated.
	/// </summary>
	public class GdiCustomShapePainter : IDisposable
	{
		private readonly CustomShape shape;
		private readonly Graphics graphics;
		private readonly List<ShapePart> parts = new List<ShapePart>();
		private readonly List<IDisposable> ownedResources = new List<IDisposable>();
		private bool partsBuilt;
		private bool disposed;

		private GraphicsPath currentPath;
		private PointF? currentPoint;
		private Brush currentBrush;
		private Pen currentPen;
		private float? pendingPenWidth;
		private DashStyle? pendingPenStyle;

		/// <summary>
		/// The brush and pen are the group's; they are used until the shape's own colour and pen
		/// commands replace them, and are not disposed here. A null pen draws no outline.
		/// </summary>
		public GdiCustomShapePainter(CustomShape shape, Graphics graphics, Brush fillBrush, Pen outlinePen)
		{
			this.shape = shape;
			this.graphics = graphics;
			this.currentBrush = fillBrush;
			this.currentPen = outlinePen;
		}

		public void PaintShape()
		{
			if (!partsBuilt)
			{
				BuildParts();
				partsBuilt = true;
			}

			foreach (ShapePart part in parts)
			{
				if (part.Brush != null)
				{
					graphics.FillPath(part.Brush, part.Path);
				}
				if (part.Pen != null)
				{
					graphics.DrawPath(part.Pen, part.Path);
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					foreach (IDisposable resource in ownedResources)
					{
						resource.Dispose();
					}
					ownedResources.Clear();
					parts.Clear();
				}
				disposed = true;
			}
		}

		private void BuildParts()
		{
			foreach (IShapeDefinitionCommand cmd in shape.Commands)
			{
				switch (cmd.CommandType)
				{
					case ShapeDefinitionCommandType.MoveTo:
						ShapeMoveToCommand moveTo = (ShapeMoveToCommand)cmd;
						EnsurePath();
						currentPath.StartFigure();
						currentPoint = ToShapePoint(moveTo.X, moveTo.Y);
						break;

					case ShapeDefinitionCommandType.LineTo:
						ShapeLineToCommand lineTo = (ShapeLineToCommand)cmd;
						EnsurePath();
						lineTo.Points.ForEachPoint(delegate(float x, float y)
						{
							PointF point = ToShapePoint(x, y);
							// A line with no start point begins at its first point, like a move.
							if (currentPoint.HasValue)
							{
								currentPath.AddLine(currentPoint.Value, point);
							}
							currentPoint = point;
						});
						break;

					case ShapeDefinitionCommandType.Arc:
						ShapeArcCommand arc = (ShapeArcCommand)cmd;
						EnsurePath();
						PointF arcEnd = ToShapePoint(arc.X, arc.Y);
						if (currentPoint.HasValue)
						{
							AddSmallArc(currentPoint.Value, arcEnd, Math.Abs(arc.RX * shape.XScale), Math.Abs(arc.RY * shape.YScale));
						}
						currentPoint = arcEnd;
						break;

					case ShapeDefinitionCommandType.CloseShape:
						if (currentPath == null)
						{
							throw new InvalidOperationException("Cannot close shape since there is no shape to close");
						}
						currentPath.CloseFigure();
						FinishPathIfAny();
						break;

					case ShapeDefinitionCommandType.FillColor:
						FinishPathIfAny();
						ShapeFillColorCommand fillColor = (ShapeFillColorCommand)cmd;
						currentBrush = fillColor.Color.HasValue ? Own(new SolidBrush(GdiPainter.GetColor(fillColor.Color.Value, fillColor.Opacity))) : null;
						break;

					case ShapeDefinitionCommandType.PenColor:
						FinishPathIfAny();
						ShapePenColorCommand penColor = (ShapePenColorCommand)cmd;
						// A pen colour of "none" keeps the previous pen, as in the SVG painter.
						if (penColor.Color.HasValue)
						{
							Color color = GdiPainter.GetColor(penColor.Color.Value, penColor.Opacity);
							if (currentPen != null)
							{
								currentPen = Own((Pen)currentPen.Clone());
								currentPen.Color = color;
							}
							else
							{
								currentPen = Own(new Pen(color, pendingPenWidth ?? 1.0f));
								if (pendingPenStyle.HasValue)
								{
									GdiPainter.SetPenDashStyle(currentPen, pendingPenStyle.Value, new float[0]);
								}
							}
						}
						break;

					case ShapeDefinitionCommandType.PenStyle:
						FinishPathIfAny();
						ShapePenStyleCommand penStyle = (ShapePenStyleCommand)cmd;
						if (currentPen != null)
						{
							currentPen = Own((Pen)currentPen.Clone());
							GdiPainter.SetPenDashStyle(currentPen, penStyle.Style, new float[0]);
						}
						pendingPenStyle = penStyle.Style;
						break;

					case ShapeDefinitionCommandType.PenWidth:
						FinishPathIfAny();
						ShapePenWidthCommand penWidth = (ShapePenWidthCommand)cmd;
						if (currentPen != null)
						{
							currentPen = Own((Pen)currentPen.Clone());
							currentPen.Width = penWidth.Width;
						}
						pendingPenWidth = penWidth.Width;
						break;

					default:
						throw new NotSupportedException();
				}
			}

			FinishPathIfAny();
		}

		private PointF ToShapePoint(float x, float y)
		{
			return new PointF(x * shape.XScale, -y * shape.YScale);
		}

		private void EnsurePath()
		{
			if (currentPath == null)
			{
				currentPath = Own(new GraphicsPath());
				currentPoint = null;
			}
		}

		/// <summary>
		/// The open path becomes a part with the current brush and pen; the next drawing command
		/// starts a new path.
		/// </summary>
		private void FinishPathIfAny()
		{
			if (currentPath != null)
			{
				parts.Add(new ShapePart(currentPath, currentBrush, currentPen));
				currentPath = null;
				currentPoint = null;
			}
		}

		/// <summary>
		/// Adds the smaller arc going counter-clockwise on screen from start to end on an
		/// axis-aligned ellipse with the given radii (the SVG arc with both flags cleared, as the
		/// SVG painter writes it). Radii too small to reach the end point are scaled up, as SVG
		/// does; a zero radius gives a straight line.
		/// </summary>
		private void AddSmallArc(PointF start, PointF end, double rx, double ry)
		{
			if (start == end)
			{
				return;
			}
			if (rx <= 0 || ry <= 0)
			{
				currentPath.AddLine(start, end);
				return;
			}

			double x1 = (start.X - end.X) / 2.0;
			double y1 = (start.Y - end.Y) / 2.0;
			double lambda = (x1 * x1) / (rx * rx) + (y1 * y1) / (ry * ry);
			if (lambda > 1)
			{
				rx *= Math.Sqrt(lambda);
				ry *= Math.Sqrt(lambda);
			}

			// With equal flags the centre lies on the negative side of the chord.
			double numerator = rx * rx * ry * ry - rx * rx * y1 * y1 - ry * ry * x1 * x1;
			double denominator = rx * rx * y1 * y1 + ry * ry * x1 * x1;
			double coefficient = -Math.Sqrt(Math.Max(0, numerator / denominator));
			double cx1 = coefficient * rx * y1 / ry;
			double cy1 = coefficient * -ry * x1 / rx;
			double cx = cx1 + (start.X + end.X) / 2.0;
			double cy = cy1 + (start.Y + end.Y) / 2.0;

			double startParam = Math.Atan2((y1 - cy1) / ry, (x1 - cx1) / rx);
			double endParam = Math.Atan2((-y1 - cy1) / ry, (-x1 - cx1) / rx);
			double sweepParam = endParam - startParam;
			// A cleared sweep flag means the angle decreases.
			while (sweepParam > 0)
			{
				sweepParam -= 2 * Math.PI;
			}
			while (sweepParam <= -2 * Math.PI)
			{
				sweepParam += 2 * Math.PI;
			}

			// GDI+ takes angles of the points on the ellipse, not the ellipse parameters.
			double startAngle = Math.Atan2(ry * Math.Sin(startParam), rx * Math.Cos(startParam));
			double endAngle = Math.Atan2(ry * Math.Sin(startParam + sweepParam), rx * Math.Cos(startParam + sweepParam));
			double sweepAngle = endAngle - startAngle;
			while (sweepAngle > 0)
			{
				sweepAngle -= 2 * Math.PI;
			}
			while (sweepAngle <= -2 * Math.PI)
			{
				sweepAngle += 2 * Math.PI;
			}

			currentPath.AddArc((float)(cx - rx), (float)(cy - ry), (float)(2 * rx), (float)(2 * ry),
				(float)(startAngle * 180 / Math.PI), (float)(sweepAngle * 180 / Math.PI));
		}

		private T Own<T>(T resource) where T : IDisposable
		{
			ownedResources.Add(resource);
			return resource;
		}

		/// <summary>
		/// A finished path with the brush and pen to paint it with; either may be null.
		/// </summary>
		private class ShapePart
		{
			public ShapePart(GraphicsPath path, Brush brush, Pen pen)
			{
				Path = path;
				Brush = brush;
				Pen = pen;
			}

			public GraphicsPath Path { get; private set; }

			public Brush Brush { get; private set; }

			public Pen Pen { get; private set; }
		}
	}
}
