/*
 * Rebuilds a geometry space from a parsed instruction list. Deserialize stores the target in a
 * field, initializes it, then walks the sets in order. A "layers" set defines styled layers and a
 * "relations" set links elements by name. Any other set holds elements, and an integer set name
 * first moves the space to that step. Every Read and Process method writes into that field, so it
 * must be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Geometry.Visualization.Instructioning;

namespace Valtenor.Geometry.Visualization
{
	public class GeometrySpaceDeserializer
	{
		private IGeometrySpace space;

		public IGeometrySpace Deserialize(IGeometrySpace geometrySpace, InstructionsList insList)
		{
			this.space = geometrySpace;
			space.Initialize();

			foreach (InstructionsSet elementSet in insList.Sets)
			{
				switch (elementSet.Name)
				{
					case "layers":
						ReadLayers(elementSet);
						break;
					case "relations":
						ReadRelations(elementSet);
						break;
					default:
						ReadElements(elementSet);
						break;
				}
			}
			return space;
		}

		/// <summary>
		/// Convenience overload that fills a fresh GeometrySpace.
		/// </summary>
		public IGeometrySpace Deserialize(InstructionsList insList)
		{
			return Deserialize(new GeometrySpace(), insList);
		}

		private void ReadLayers(InstructionsSet set)
		{
			foreach (Instruction ins in set.Instructions)
			{
				ProcessLayer(ins);
			}
		}

		private void ProcessLayer(Instruction ins)
		{
			GeometryStyle gs = new GeometryStyle();
			// Style values are optional named arguments; any that are missing keep the
			// GeometryStyle defaults. The float casts unbox, so a boxed double here throws
			// InvalidCastException.
			if (ins.HasArgument("color"))
			{
				gs.Color = (string) ins.GetArgument("color");
			}
			if (ins.HasArgument("fontSize"))
			{
				gs.FontSize = (float) ins.GetArgument("fontSize");
			}
			if (ins.HasArgument("lineStyle"))
			{
				gs.LineStyle = (string) ins.GetArgument("lineStyle");
			}
			if (ins.HasArgument("width"))
			{
				gs.Width = (float) ins.GetArgument("width");
			}

			this.space.AddLayer((string) ins.AnonymousArgs[0].Value, gs);
		}

		private void ReadRelations(InstructionsSet set)
		{
			foreach (Instruction ins in set.Instructions)
			{
				// The instruction name is the relation name, and the first and second anonymous
				// arguments are the source and target element names.
				space.AddRelation(ins.Name, (string) ins.AnonymousArgs[0].Value, (string) ins.AnonymousArgs[1].Value);
			}
		}

		private void ReadElements(InstructionsSet set)
		{
			// handle index
			int index;
			// A set named "12" moves the space to step 12 before its elements are added. A
			// non-numeric name skips the move, so its elements go to the current step.
			if (Int32.TryParse(set.Name, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
			{
				space.MoveToStep(index);
			}

			// handle instructions
			foreach (Instruction ins in set.Instructions)
			{
				switch (ins.Name)
				{
					case "comment":
						ProcessComment(ins);
						break;

					case "label":
						ProcessLabel(ins);
						break;

					case "point":
						ProcessPoint(ins);
						break;

					case "polyline":
						ProcessPolyline(ins);
						break;

					case "ray":
						ProcessRay(ins);
						break;

					default:
						// An unknown instruction name stops deserialization; sets and elements
						// read before it remain in the space.
						throw new NotSupportedException();
				}
			}
		}

		private void ProcessPoint(Instruction ins)
		{
			int argIndex = 0;
			// Argument order is name, layer, x, y, then vertex size.
			string name = (string) ins.AnonymousArgs[argIndex++].Value;
			string layer = (string) ins.AnonymousArgs[argIndex++].Value;
			float x = (float) ins.AnonymousArgs[argIndex++].Value;
			float y = (float) ins.AnonymousArgs[argIndex++].Value;
			float vertexSize = (float) ins.AnonymousArgs[argIndex++].Value;

			space.SetNextName(name);
			PointF2 p = new PointF2(x, y);
			space.AddPoint(p, vertexSize).Layer = layer;
		}

		private void ProcessLabel(Instruction ins)
		{
			int argIndex = 0;
			// Argument order is name, layer, text, then x and y.
			string name = (string) ins.AnonymousArgs[argIndex++].Value;
			string layer = (string) ins.AnonymousArgs[argIndex++].Value;
			string text = (string) ins.AnonymousArgs[argIndex++].Value;
			float x = (float) ins.AnonymousArgs[argIndex++].Value;
			float y = (float) ins.AnonymousArgs[argIndex++].Value;

			space.SetNextName(name);
			PointF2 p = new PointF2(x, y);
			space.AddLabel(text, p).Layer = layer;
		}

		/// <summary>
		/// Processes a polyline, as defined in instruction ins
		/// </summary>
		private void ProcessPolyline(Instruction ins)
		{
			int argIndex = 0;
			string name = (string) ins.AnonymousArgs[argIndex++].Value;
			string layer = (string) ins.AnonymousArgs[argIndex++].Value;
			List<IPointF2> vertices = new List<IPointF2>();
			// The remaining arguments are x,y pairs read left to right: name, layer, 1, 2, 3, 4
			// gives (1,2) and (3,4). With no coordinates the vertex list is empty, and an odd
			// count makes the y read run past the end.
			while (argIndex < ins.AnonymousArgs.Count)
			{
				vertices.Add(new PointF2((float) ins.AnonymousArgs[argIndex++].Value, (float) ins.AnonymousArgs[argIndex++].Value));
			}

			space.SetNextName(name);
			space.AddPolyline(vertices).Layer = layer;
		}

		private void ProcessRay(Instruction ins)
		{
			int argIndex = 0;
			string name = (string) ins.AnonymousArgs[argIndex++].Value;
			string layer = (string) ins.AnonymousArgs[argIndex++].Value;
			// Argument order is name, layer, vertex size, origin x and y, then direction x and y.
			float vertexSize = (float) ins.AnonymousArgs[argIndex++].Value;
			Vector2 rayOrigin = new Vector2((float) ins.AnonymousArgs[argIndex++].Value, (float) ins.AnonymousArgs[argIndex++].Value);
			Vector2 rayDirection = new Vector2((float) ins.AnonymousArgs[argIndex++].Value, (float) ins.AnonymousArgs[argIndex++].Value);
			Ray ray = Ray.FromVectors(rayOrigin, rayDirection);

			space.SetNextName(name);
			space.AddRay(ray, vertexSize).Layer = layer;
		}

		private void ProcessComment(Instruction ins)
		{
			int argIndex = 0;
			// Argument order is name, layer, then comment text.
			string name = (string) ins.AnonymousArgs[argIndex++].Value;
			string layer = (string) ins.AnonymousArgs[argIndex++].Value;
			string comment = (string) ins.AnonymousArgs[argIndex++].Value;

			space.SetNextName(name);
			var el = space.AddComment(comment);
			el.Layer = layer;
		}
	}
}
