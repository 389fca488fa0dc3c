/*
 * Toolbox element that creates buttons from an image id and text ids, with or without a title.
 */
namespace Deska.Texo
{
    public interface IToolbox : ITexoGuiElement
    {
        IToolboxButton AddButton(string imageId, string tooltipTextId);

        IToolboxButton AddButton(string imageId, string titleId, string tooltipTextId);
    }
}
