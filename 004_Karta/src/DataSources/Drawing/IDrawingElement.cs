namespace Karta.DataSources.Drawing {
	/// <summary>
	/// A plain drawn shape (rectangle, multipolygon) painted with its own styling rather than from
	/// rendering rules.
	/// </summary>
	public interface IDrawingElement : IPaintableMapElement {
	}
}
