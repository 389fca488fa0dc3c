/*
 * Wraps a StatusStrip. Labels are added by name and later found with GetItem by name and type.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class StatusStripBuilder : ContainerControlBuilder
    {
        public StatusStripBuilder(StatusStrip statusStrip)
            : base(statusStrip)
        {
        }

        public StatusStrip StatusStrip
        {
            get { return (StatusStrip) Control; }
        }

        /// <summary>
        /// Returns the strip builder rather than the label, so callers fetch the label through
        /// GetItem when they need to update it.
        /// </summary>
        public StatusStripBuilder AddStripLabel(string itemId, ToolStripItemAlignment alignment)
        {
            ToolStripStatusLabel stripLabel = new ToolStripStatusLabel();
            stripLabel.Name = itemId;
            stripLabel.Alignment = alignment;
            StatusStrip.Items.Add(stripLabel);
            return this;
        }

        /// <summary>
        /// Linear search in Items order that returns the first item of type TItem with a matching
        /// Name. With duplicate names, the earliest one wins. If none matches, it throws
        /// KeyNotFoundException carrying the id.
        /// </summary>
        public TItem GetItem<TItem>(string itemId) where TItem : ToolStripItem
        {
            foreach (var item in StatusStrip.Items)
            {
                if (item is TItem)
                {
                    TItem candidateItem = (TItem) item;
                    if (candidateItem.Name == itemId)
                    {
                        return candidateItem;
                    }
                }
            }
            throw new KeyNotFoundException(itemId);
        }
    }
}
