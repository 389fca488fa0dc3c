using System.Windows.Forms;
using Karta.MapControlling;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Karta.MapControlling
{
	/// <summary>
	/// This is just a stub class. Selecting map elements is not implemented;
	/// only the check for the Ctrl modifier is performed.
	/// </summary>
	public class DefaultMapElementsSelectionController : IMapElementsSelectionController
	{
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		SelectedMapElements selectedMapElements;

		public DefaultMapElementsSelectionController(SelectedMapElements selectedMapElements)
		{
			this.selectedMapElements = selectedMapElements;
		}

		/// <summary>
		/// The mass-selected elements are not recorded. Only the modifier check runs.
		/// </summary>
		public void MapElementsMassSelected(IList<ITouchableMapElement> mapElements, Keys keyModifiers)
		{
			this.ClearSelectionIfCtrlWasNotUsed(keyModifiers);
		}

		public void MapElementTouched(ITouchableMapElement mapElement, Keys keyModifiers)
		{
			this.ClearSelectionIfCtrlWasNotUsed(keyModifiers);
		}

		public void NothingTouched(Keys keyModifiers)
		{
			this.ClearSelectionIfCtrlWasNotUsed(keyModifiers);
		}

		void ClearSelectionIfCtrlWasNotUsed(Keys keyModifiers)
		{
			// Ctrl adds to the selection, so clearing is requested only when Ctrl is not held.
			// ClearSelection has no body, so no handler here changes any state.
			if ((keyModifiers & Keys.Control) == Keys.None)
				this.ClearSelection();
		}

		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		void ClearSelection()
		{
			// do nothing at the moment
		}
	}
}
