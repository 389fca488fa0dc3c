/*
 * A group of paint-document commands that accepts new commands and lists those it holds.
 */
using System.Collections.Generic;
using Karta.Painting.DocPainting.Commands;

namespace Karta.Painting.DocPainting
{
    public interface IMapPaintGroup
    {
        void AddCommand(IMapPaintDocCommand command);

        IList<IMapPaintDocCommand> ListCommands();
    }
}
