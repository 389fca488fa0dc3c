namespace Deska.Controls
{
	using Deska.Texo;

	/// <summary>
	/// List of items with check boxes, some of which can be deleted.
	/// </summary>
	public interface IChecklist : ITexoGuiElement
	{
		string DeleteButtonImageId { get; set; }

		void AddItem(object item, bool isChecked, bool canBeDeleted);

		void SetCheckBoxesImages(string uncheckedImageId, string checkedImageId);
	}
}
