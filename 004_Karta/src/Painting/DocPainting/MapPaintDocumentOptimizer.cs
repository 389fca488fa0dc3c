/*
 * Removes content from a paint document that would draw nothing, changing the document in place.
 * First it drops templates that have no commands, together with the commands that apply them. Next
 * it drops line, polygon and multipolygon commands with no points or path actions, tile commands
 * with no tiles, and icon and shape commands with no placements. Last it drops groups with no
 * commands and then layers with no groups, so emptiness left by the earlier steps is caught.
 */
using System;
using System.Linq;
using Karta.Painting.DocPainting.Commands;

namespace Karta.Painting.DocPainting
{
    public class MapPaintDocumentOptimizer
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void OptimizeDocument(MapPaintDocument doc)
        {
            // Each ApplyTemplateCommand naming a removed template goes with it, so no command
            // still refers to a missing template.
            RemoveEmptyTemplates(doc);

            RemoveEmptyLines(doc);
            RemoveEmptyPolygons(doc);
            RemoveEmptyMultipolygons(doc);

            RemoveEmptyTiles(doc);

            RemoveIconsWithoutPlacements(doc);
            RemoveShapesWithoutPlacements(doc);

            // Groups are tested only after every command removal above, and layers after groups,
            // so a group or layer emptied by those steps is removed in the same call.
            RemoveEmptyGroups(doc);
            RemoveEmptyLayers(doc);
        }

        private static void RemoveEmptyTemplates(MapPaintDocument doc)
        {
            // Only a template with zero commands is picked; a template whose commands would draw
            // nothing still stays.
            foreach (MapPaintTemplate template in doc.ListTemplates().AsQueryable().Where(x => x.ListCommands().Count == 0))
            {
                doc.RemoveTemplate(template.TemplateId);
                doc.RemoveCommands<ApplyTemplateCommand>(c => c.TemplateId == template.TemplateId);
            }
        }

        private static void RemoveEmptyLines(MapPaintDocument doc)
        {
            doc.RemoveCommands<LinesCommand>(x => x.Points.PointsCount == 0);
        }

        private static void RemoveEmptyPolygons(MapPaintDocument doc)
        {
            doc.RemoveCommands<PolygonCommand>(x => x.Points.PointsCount == 0);
        }

        private static void RemoveEmptyMultipolygons(MapPaintDocument doc)
        {
            doc.RemoveCommands<MultipolygonCommand>(x => x.Path.Actions.Count == 0);
        }

        private static void RemoveEmptyTiles(MapPaintDocument doc)
        {
            doc.RemoveCommands<TilesCommand>(x => x.Tiles.Tiles.Count == 0);
        }

        private static void RemoveIconsWithoutPlacements(MapPaintDocument doc)
        {
            doc.RemoveCommands<IconCommand>(x => x.Placements.Count == 0);
        }

        private static void RemoveShapesWithoutPlacements(MapPaintDocument doc)
        {
            doc.RemoveCommands<ShapeCommand>(x => x.Placements.Count == 0);
        }

        private static void RemoveEmptyGroups(MapPaintDocument doc)
        {
            // Count < 1 means the group's command list is empty.
            doc.RemoveGroups(x => x.ListCommands().Count < 1);
        }

        private static void RemoveEmptyLayers(MapPaintDocument doc)
        {
            doc.RemoveLayers(x => x.Groups.Count < 1);
        }
    }
}
