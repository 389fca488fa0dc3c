using System.Windows.Forms;
using Karta.MapControlling;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Deska.EventHandling;
using Valtenor.Common.Events;

namespace Karta.MapControlling
{
	/// <summary>
	/// Keeps the elements touched in selection mode in <see cref="SelectedMapElements"/> (Ctrl
	/// adds to the selection) and sends the selected objects to the listeners.
	/// </summary>
	public class DefaultMapElementsSelectionController : IMapElementsSelectionController
	{
		SelectedMapElements selectedMapElements;
		readonly IEventAggregator eventAggregator;

		public DefaultMapElementsSelectionController(SelectedMapElements selectedMapElements, IEventAggregator eventAggregator)
		{
			this.selectedMapElements = selectedMapElements;
			this.eventAggregator = eventAggregator;
		}

		public void MapElementsMassSelected(IList<ITouchableMapElement> mapElements, Keys keyModifiers)
		{
			this.ClearSelectionIfCtrlWasNotUsed(keyModifiers);
			foreach (ITouchableMapElement mapElement in mapElements)
				selectedMapElements.SelectElement(mapElement);
			this.SendSelectedObjects();
		}

		public void MapElementTouched(ITouchableMapElement mapElement, Keys keyModifiers)
		{
			this.ClearSelectionIfCtrlWasNotUsed(keyModifiers);
			selectedMapElements.SelectElement(mapElement);
			this.SendSelectedObjects();
		}

		public void NothingTouched(Keys keyModifiers)
		{
			this.ClearSelectionIfCtrlWasNotUsed(keyModifiers);
			this.SendSelectedObjects();
		}

		void SendSelectedObjects()
		{
			eventAggregator.SendMessage(new ObjectsSelectedEvent(selectedMapElements.SelectedElements.Select(e => e.EditableObject).ToList()));
		}

		void ClearSelectionIfCtrlWasNotUsed(Keys keyModifiers)
		{
			// Ctrl adds to the selection, so clearing is requested only when Ctrl is not held.
			if ((keyModifiers & Keys.Control) == Keys.None)
				this.ClearSelection();
		}

		void ClearSelection()
		{
			selectedMapElements.Clear();
		}
	}
}
