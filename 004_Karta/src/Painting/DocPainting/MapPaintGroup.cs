/*
 * Holds a named group of paint commands that share one styling, kept in the order they were added.
 */
using System;
using System.Collections.Generic;
using Karta.Painting.DocPainting.Commands;
using Valtenor.Cartography;

namespace Karta.Painting.DocPainting
{
    public class MapPaintGroup : IMapPaintGroup
    {
        private readonly string groupName;
        private readonly PaintStyling style;
        private List<IMapPaintDocCommand> commands = new List<IMapPaintDocCommand>();

        public MapPaintGroup(string groupName, PaintStyling style)
        {
            this.groupName = groupName;
            this.style = style;
        }

        public string GroupName
        {
            get { return groupName; }
        }

        public PaintStyling Style
        {
            get { return style; }
        }

        public void AddCommand(IMapPaintDocCommand command)
        {
            commands.Add(command);
        }

        public IList<IMapPaintDocCommand> ListCommands()
        {
            // Returns the live list, not a copy, so changes a caller makes to it change the group
            // itself.
            return commands;
        }

        public void RemoveCommands<TCommand>(Predicate<TCommand> commandPredicate)
            where TCommand : IMapPaintDocCommand
        {
            // Only commands of type TCommand are passed to the predicate, so the cast cannot fail;
            // for example, RemoveCommands<IconCommand> never removes a LinesCommand.
            commands.RemoveAll(x => x is TCommand && commandPredicate((TCommand)x));
        }
    }
}
