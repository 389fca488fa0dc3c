/*
 * Contract for a map viewport that exposes position, logical and scaled size, rendering scale, a
 * resize event and a visibility test for a circle.
 */
using System;

namespace Valtenor.Cartography
{
	public interface IMapViewport
	{
		event EventHandler ViewportResized;

		float LogicalHeight { get; }
		float LogicalWidth { get; }
		float RenderingScale { get; }
		float ScaledHeight { get; }
		float ScaledWidth { get; }
		float X { get; }
		float Y { get; }

		bool IsVisible(float x, float y, float radius);
	}
}
