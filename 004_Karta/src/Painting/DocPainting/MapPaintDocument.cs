/*
 * Builds an in-memory paint document as a tree of layers, then groups, then commands, plus a
 * separate set of templates keyed by id. Three cursor fields (current layer, group and template)
 * decide where each AddCommand call goes, so calls must come in order: BeginLayer, then
 * BeginGroup, then AddCommand. While a template is open, commands go into that template instead,
 * and beginning a layer or group throws. The Remove methods prune the finished tree by predicate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Common.Documents;
using Valtenor.Geometry;
using Karta.Painting.DocPainting.Commands;

namespace Karta.Painting.DocPainting
{
    public class MapPaintDocument : IDocument
    {
        /// <summary>
        /// Kept in the order BeginLayer was called, and handed out directly by Layers, so callers
        /// can change the list.
        /// </summary>
        private List<MapPaintLayer> layers = new List<MapPaintLayer>();
        /// <summary>
        /// Keyed by template id; StartTemplate adds with Dictionary.Add, so reusing an id that is
        /// still registered throws ArgumentException.
        /// </summary>
        private Dictionary<string, MapPaintTemplate> templates = new Dictionary<string, MapPaintTemplate>();
        /// <summary>
        /// Non-null only between StartTemplate and EndTemplate; while set, AddCommand ignores the
        /// layer and group cursors.
        /// </summary>
        private MapPaintTemplate currentTemplate;
        private MapPaintLayer currentLayer;
        /// <summary>
        /// Reset to null by each BeginLayer, so a group never carries over into a new layer.
        /// </summary>
        private MapPaintGroup currentGroup;
        /// <summary>
        /// Pre-incremented by GenerateNewTemplateId, so the first id handed out is "1", then "2",
        /// and so on.
        /// </summary>
        private int templateIdCounter;

        /// <summary>
        /// Gets the document ID.
        /// </summary>
        public string DocumentId
        {
            get
            {
                return "xxx";
            }
        }

        public IList<MapPaintLayer> Layers
        {
            get { return layers; }
        }

        /// <summary>
        /// Gets or sets the view bounds.
        /// </summary>
        /// <value>The view bounds.</value>
        public Bounds2 ViewBounds
        {
            get;
            set;
        }

        /// <summary>
        /// Registers the layer and makes it current; a new BeginGroup is then needed before
        /// commands can be added.
        /// </summary>
        public void BeginLayer(MapPaintLayer layer)
        {
            if (currentTemplate != null)
            {
                throw new InvalidOperationException("You cannot use layers within templates.");
            }
            this.layers.Add(layer);
            this.currentLayer = layer;
            this.currentGroup = null;
        }

        public void BeginGroup(MapPaintGroup group)
        {
            if (currentTemplate != null)
            {
                throw new InvalidOperationException("You cannot use groups within templates.");
            }
            if (currentLayer == null)
            {
                throw new InvalidOperationException("You must first create a layer before beginning a group.");
            }
            // Attaches the group to the layer most recently begun, then makes it the target for
            // later commands.
            this.currentLayer.AddGroup(group);
            this.currentGroup = group;
        }

        /// <summary>
        /// Sends the command to the open template if there is one, otherwise to the current group,
        /// which requires both a layer and a group to have been begun.
        /// </summary>
        public void AddCommand(IMapPaintDocCommand command)
        {
            if (currentTemplate != null)
            {
                this.currentTemplate.AddCommand(command);
            }
            else
            {
                if (this.currentLayer == null)
                {
                    throw new InvalidOperationException("You cannot add commands before starting a layer.");
                }
                if (this.currentGroup == null)
                {
                    throw new InvalidOperationException("You cannot add commands before starting a group.");
                }
                this.currentGroup.AddCommand(command);
            }
        }

        public string GenerateNewTemplateId()
        {
            return (++this.templateIdCounter).ToString(CultureInfo.InvariantCulture);
        }

        public MapPaintTemplate GetTemplate(string templateId)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown id.
            return this.templates[templateId];
        }

        /// <summary>
        /// Only closes the template for further commands; it stays registered and is still listed
        /// and written.
        /// </summary>
        public void EndTemplate()
        {
            this.currentTemplate = null;
        }

        public IList<MapPaintTemplate> ListTemplates()
        {
            // Returns a copy, so removing templates while iterating the result is allowed; order
            // follows dictionary enumeration.
            return new List<MapPaintTemplate>(this.templates.Values);
        }

        /// <summary>
        /// Walks only layer groups; commands stored inside templates are not touched.
        /// </summary>
        public void RemoveCommands<TCommand>(Predicate<TCommand> commandPredicate) where TCommand : IMapPaintDocCommand
        {
            foreach (MapPaintLayer layer in this.layers)
            {
                foreach (MapPaintGroup group in layer.Groups)
                {
                    group.RemoveCommands<TCommand>(commandPredicate);
                }
            }
        }

        public void RemoveGroups(Predicate<MapPaintGroup> predicate)
        {
            foreach (MapPaintLayer layer in this.layers)
            {
                layer.RemoveGroups(predicate);
            }
        }

        public void RemoveLayers(Predicate<MapPaintLayer> predicate)
        {
            this.layers.RemoveAll(predicate);
        }

        public void RemoveTemplate(string templateId)
        {
            // An unknown id is ignored, since Dictionary.Remove just returns false.
            this.templates.Remove(templateId);
        }

        /// <summary>
        /// Replaces any template still open without needing EndTemplate; later commands go to the
        /// new one.
        /// </summary>
        public void StartTemplate(string templateId)
        {
            this.currentTemplate = new MapPaintTemplate(templateId);
            this.templates.Add(templateId, this.currentTemplate);
        }
    }
}
