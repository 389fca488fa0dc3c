/*
 * Repeats the item, selection, checkbox and callback members of IGrid. It has a single header text
 * switched by ShowHeader instead of column titles, and it lacks a formatting function,
 * multi-select and alternating colours.
 */
namespace Deska.Texo
{
    using System;
    using System.Collections.Generic;

    public interface IListBox : ITexoGuiElement
    {
        int Height { get; set; }

        int ItemsCount { get; }

        bool ShowGridLines { get; set; }

        bool ShowHeader { get; set; }

        void AddItem(object item, string toolTipText);

        void Clear();

        void ClearSelection();

        void Commit();

        void InsertItem(object item, int itemPosition, string toolTipText);

        IList<TItem> ListSelectedItems<TItem>();

        void RemoveItem(int itemPosition);

        void ResumeLayout();

        void SetCheckBoxesImages(string uncheckedImageId, string checkedImageId);

        void SetHeaderText(string text);

        void SelectItem(int itemIndex);

        void ShowCheckBoxes(Func<object, bool> callbackFunc);

        void SuspendLayout();

        /// <summary>
        /// The handler receives an int and a bool, the same shape as the grid's checkbox callback.
        /// </summary>
        void WhenItemCheckBoxIsClicked(Valtenor.Common.Events.GenericEventHandler<int, bool> handler);

        void WhenItemIsActivated(EventHandler handler);

        void WhenItemIsDoubleClicked(Valtenor.Common.Events.GenericEventHandler<int> handler);

        void WhenSelectionChanges(EventHandler handler);
    }
}
