/*
 * Mutable data for one checklist line: its displayed text, checked state, whether a delete button
 * is offered, and a Tag holding the caller's original object.
 */
namespace Deska.Controls
{
	public class ChecklistItem
	{
		private string text;
		private object tag;
		private bool isChecked;
		private bool canBeDeleted;

		public ChecklistItem(string text)
		{
			this.text = text;
		}

		public bool CanBeDeleted
		{
			get { return canBeDeleted; }
			set { canBeDeleted = value; }
		}

		public bool IsChecked
		{
			get { return isChecked; }
			set { isChecked = value; }
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}
	}
}
