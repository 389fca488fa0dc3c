/*
 * Holds one context menu entry as mutable state: an action id, a group number, display text and an
 * enabled flag. Each value can be changed after construction through its property.
 */
namespace Deska.FluentWindows.Menus
{
    public class ContextMenuItem
    {
        private string actionId;
        private int groupId;
        private bool isEnabled;
        private string text;

        /// <summary>
        /// The parameter order is actionId, groupId, text, isEnabled; text comes before the flag
        /// even though the fields are assigned in a different order.
        /// </summary>
        public ContextMenuItem(string actionId, int groupId, string text, bool isEnabled)
        {
            this.actionId = actionId;
            this.groupId = groupId;
            this.isEnabled = isEnabled;
            this.text = text;
        }

        public string ActionId
        {
            get { return actionId; }
            set { actionId = value; }
        }

        public int GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }
    }
}
