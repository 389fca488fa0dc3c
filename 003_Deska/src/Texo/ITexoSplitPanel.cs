/*
 * Split container whose Panels array holds its sub-panels, sized either by a ratio or by fixing
 * the second panel's dimension and minimum size.
 */
namespace Deska.Texo
{
	using System.Diagnostics.CodeAnalysis;

	public interface ITexoSplitPanel : ITexoGuiElement
	{
		void MakeSecondPanelFixed();

		[SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
		ITexoPanel[] Panels
        { get; }

		/// <summary>
		/// Sets the split as a double ratio, an alternative to giving the second panel's dimension
		/// as ints.
		/// </summary>
		void SetPanelsSizeRatio(double ratio);

		void SetSecondPanelDimension(int dimension, int minSplitterDistance);

		void SetSecondPanelMinSize(int minSize);
	}
}
