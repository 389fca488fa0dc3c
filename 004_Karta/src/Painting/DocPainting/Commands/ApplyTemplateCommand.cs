/*
 * Looks up the named template in the owning document and paints each of its commands, in list
 * order, with the same painter and document.
 */
namespace Karta.Painting.DocPainting.Commands
{
	public class ApplyTemplateCommand : IMapPaintDocCommand
	{
		private readonly string templateId;
		
		public ApplyTemplateCommand(string templateId)
		{
			this.templateId = templateId;
		}
		
		public string TemplateId
		{
			get { return templateId; }
		}
		
		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			// The template is looked up at paint time, not when this command is built.
			foreach (IMapPaintDocCommand command in ownerDocument.GetTemplate(templateId).ListCommands())
				command.Paint(painter, ownerDocument);
		}
	}
}
