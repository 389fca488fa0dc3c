/*
 * Declares a multi-column grid element that stores items as plain objects, each added or inserted
 * with tooltip text. Initialize supplies the function that turns an item into strings, and
 * selected items are read back through a generic list. Callbacks are registered through the When
 * methods rather than exposed events.
 */
namespace Deska.Texo
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public interface IGrid : ITexoGuiElement
    {
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
        bool AllowMultiSelect { get; set; }

        /// <summary>
        /// Nullable, unlike the plain Int32 BackgroundColor, so no alternating colour can be given.
        /// </summary>
        int? AlternatingRowColor { get; set; }

        bool AutoSizeColumns { get; set; }

        int Height { get; set; }

        int ItemsCount { get; }

        bool ShowGridLines { get; set; }

        void AddItem(object item, string toolTipText);

        void Clear();

        void ClearSelection();

        void Commit();

        /// <summary>
        /// The function maps an item object to a sequence of strings; no other grid member turns
        /// items into text.
        /// </summary>
        void Initialize(Func<object, IEnumerable<string>> itemFormattingFunc);

        void InsertItem(object item, int itemPosition, string toolTipText);

        /// <summary>
        /// The caller chooses TItem, and the signature does not tie it to the stored object items.
        /// </summary>
        IList<TItem> ListSelectedItems<TItem>();

        void RemoveItem(int itemPosition);

        void ResumeLayout();

        void SetCheckBoxesImages(string uncheckedImageId, string checkedImageId);

        void SetHeaderColumnTitles(params string[] titles);

        void SetHeaderColumnWidth(int columnIndex, int width);

        void SelectItem(int itemIndex);

        void ShowCheckBoxes(Func<object, bool> callbackFunc);

        void SuspendLayout();

        void WhenItemCheckBoxIsClicked(Valtenor.Common.Events.GenericEventHandler<int, bool> handler);

        void WhenItemIsActivated(EventHandler handler);

        void WhenItemIsDoubleClicked(Valtenor.Common.Events.GenericEventHandler<int> handler);

        void WhenSelectionChanges(EventHandler handler);
    }
}
