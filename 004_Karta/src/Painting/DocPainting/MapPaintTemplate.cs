using System.Collections.Generic;
using Karta.Painting.DocPainting.Commands;

namespace Karta.Painting.DocPainting
{
	/// <summary>
	/// A collection of <see cref="IMapPaintDocCommand"/> objects that can be adressed as
	/// one from other commands.
	/// </summary>
	/// <remarks>In effect a macro.</remarks>
	public class MapPaintTemplate : IMapPaintGroup
	{
		private readonly string templateId;
		private readonly List<IMapPaintDocCommand> commands = new List<IMapPaintDocCommand>();

		public MapPaintTemplate(string templateId)
		{
			this.templateId = templateId;
		}

		public string TemplateId
		{
			get { return templateId; }
		}

		public void AddCommand(IMapPaintDocCommand command)
		{
			// Commands replay in insertion order, so add them in the order they should be painted.
			this.commands.Add(command);
		}

		public IList<IMapPaintDocCommand> ListCommands()
		{
			// Returns the live internal list, not a copy, so callers that add or remove items
			// change what the template replays.
			return this.commands;
		}
	}
}
