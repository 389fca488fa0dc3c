/*
 * Serializes a paint document to an XML file in a fixed namespace, writing the root element with
 * the view bounds, then templates, then layers, each layer holding groups with a style block and
 * their commands. The XmlWriter lives in an instance field only while WriteDocumentToStream runs,
 * and every private Write helper writes through it, so they work only inside that call. Commands
 * are sent by runtime type to one writer each, producing short element and attribute names.
 * Numbers are rounded to three decimals in invariant culture, and many attributes and style
 * entries are left out when they hold their default value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Valtenor.Common;
using Valtenor.Common.FileSystem;
using Valtenor.Geometry;
using Karta.MapElements.ShapeDefinitions;
using Karta.Painting.DocPainting.Commands;
using Karta.Painting.Shapes;
using Karta.Painting.Svg;
using Karta.RenderingRules.PropertyTypes;

namespace Karta.Painting.DocPainting
{
    /// <summary>
    /// Draw XML writer.
    /// </summary>
    public class MapPaintDocumentXmlWriter : IMapPaintDocumentWriter
    {
        private readonly string fileName;
        private readonly IFileSystem fileSystem;
        /// <summary>
        /// Assigned and disposed by the using block in WriteDocumentToStream; outside that call it
        /// is null or disposed.
        /// </summary>
        private System.Xml.XmlWriter writer;
        /// <summary>
        /// Used both by WriteFloatAttribute and as the precision passed for path data; for example
        /// 12.34567 is written as "12.346".
        /// </summary>
        private const int RoundToDecimals = 3;
        /// <summary>
        /// Every element the writer emits is placed in this namespace; attributes are written
        /// without a namespace.
        /// </summary>
        public const string MapPaintDocumentNS = "tag:maperitive.net:map-paint/v1";

        public MapPaintDocumentXmlWriter(string fileName, IFileSystem fileSystem)
        {
            this.fileName = fileName;
            this.fileSystem = fileSystem;
        }

        /// <summary>
        /// Writes the document.
        /// </summary>
        public void WriteDocument(MapPaintDocument doc)
        {
            // The XmlWriter is disposed inside WriteDocumentToStream before this stream is
            // disposed, so buffered XML is flushed first.
            using (Stream stream = fileSystem.OpenFileToWrite(this.fileName))
            {
                this.WriteDocumentToStream(doc, stream);
            }
        }

        private void WriteDocumentToStream(MapPaintDocument doc, Stream stream)
        {

            var settings = new System.Xml.XmlWriterSettings();
            // Indented output only changes whitespace between elements; text content of t and tp
            // elements is written as is.
            settings.Indent = true;
            settings.Encoding = new System.Text.UTF8Encoding(false); // don't use BOM
            // writer is instance field
            using (this.writer = System.Xml.XmlWriter.Create(stream, settings))
            {
                this.WriteDocumentPrivate(doc);
            }
        }

        private void WriteDocumentPrivate(MapPaintDocument doc)
        {
            // The view bounds become x and y from the minimum corner, with w and h from the
            // deltas, e.g. MinX 10 and DeltaX 250.5 give x="10" w="250.5".
            this.writer.WriteStartElement("map-paint", MapPaintDocumentNS);
            this.WriteFloatAttribute("x", doc.ViewBounds.MinX);
            this.WriteFloatAttribute("y", doc.ViewBounds.MinY);
            this.WriteFloatAttribute("w", doc.ViewBounds.DeltaX);
            this.WriteFloatAttribute("h", doc.ViewBounds.DeltaY);

            // templates
            this.WriteTemplates(doc);

            // layers
            this.WriteLayers(doc);

            this.writer.WriteEndElement();
        }

        private void WriteTemplates(MapPaintDocument doc)
        {
            var templates = doc.ListTemplates();
            // With no templates, no templates element is written at all rather than an empty one.
            if (templates.Count == 0)
            {
                return;
            }
            this.writer.WriteStartElement("templates", MapPaintDocumentNS);
            foreach (MapPaintTemplate templ in templates)
            {
                this.WriteTemplate(templ);
            }
            this.writer.WriteEndElement();
        }

        private void WriteTemplate(MapPaintTemplate template)
        {
            this.writer.WriteStartElement("template", MapPaintDocumentNS);
            this.writer.WriteAttributeString("id", template.TemplateId);
            // Template commands use the same dispatch as group commands, so templates can hold any
            // supported command type.
            WriteCommands(template.ListCommands());
            this.writer.WriteEndElement();
        }

        private void WriteLayers(MapPaintDocument doc)
        {
            // Like templates, the layers element is left out when the document has no layers.
            if (doc.Layers.Count == 0)
            {
                return;
            }
            this.writer.WriteStartElement("layers", MapPaintDocumentNS);
            foreach (MapPaintLayer layer in doc.Layers)
            {
                this.WriteLayer(layer);
            }
            this.writer.WriteEndElement();
        }

        private void WriteLayer(MapPaintLayer layer)
        {
            this.writer.WriteStartElement("layer", MapPaintDocumentNS);
            this.writer.WriteAttributeString("name", layer.LayerName);
            foreach (MapPaintGroup group in layer.Groups)
            {
                this.WriteGroup(group);
            }
            this.writer.WriteEndElement();
        }

        private void WriteGroup(MapPaintGroup group)
        {
            // The style element is always written first inside the group, even when every property
            // is at its default and it ends up empty.
            this.writer.WriteStartElement("g", MapPaintDocumentNS);
            this.writer.WriteAttributeString("name", group.GroupName);
            this.WriteStyle(group.Style);
            foreach (IMapPaintDocCommand command in group.ListCommands())
            {
                this.WriteCommand(command);
            }
            this.writer.WriteEndElement();
        }

        private void WriteCommands(IEnumerable<IMapPaintDocCommand> commands)
        {
            foreach (IMapPaintDocCommand command in commands)
            {
                this.WriteCommand(command);
            }
        }

        /// <summary>
        /// Checks run in the listed order and the first type that matches wins; any command type
        /// not listed throws NotSupportedException and stops the write.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private void WriteCommand(IMapPaintDocCommand command)
        {
            if (command is ApplyTemplateCommand)
            {
                WriteApplyTemplateCommand(command as ApplyTemplateCommand);
            }
            else if (command is ClearCommand)
            {
                WriteClearCommand();
            }
            else if (command is EllipseCommand)
            {
                WriteEllipseCommand(command as EllipseCommand);
            }
            else if (command is IconCommand)
            {
                WriteIconCommand(command as IconCommand);
            }
            else if (command is BitmapCommand)
            {
                WriteBitmapCommand(command as BitmapCommand);
            }
            else if (command is LinesCommand)
            {
                WriteLinesCommand(command as LinesCommand);
            }
            else if (command is MultipolygonCommand)
            {
                WriteMultipolygonCommand(command as MultipolygonCommand);
            }
            else if (command is PolygonCommand)
            {
                WritePolygonCommand(command as PolygonCommand);
            }
            else if (command is RectangleCommand)
            {
                WriteRectangleCommand(command as RectangleCommand);
            }
            else if (command is ShapeCommand)
            {
                WriteShapeCommand(command as ShapeCommand);
            }
            else if (command is TextCommand)
            {
                WriteTextCommand(command as TextCommand);
            }
            else if (command is TextOnPathCommand)
            {
                WriteTextOnPathCommand(command as TextOnPathCommand);
            }
            else if (command is TilesCommand)
            {
                WriteTilesCommand(command as TilesCommand);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        private void WriteApplyTemplateCommand(ApplyTemplateCommand command)
        {
            this.writer.WriteStartElement("apply", MapPaintDocumentNS);
            this.writer.WriteAttributeString("template-id", command.TemplateId);
            this.writer.WriteEndElement();
        }

        private void WriteClearCommand()
        {
            // Clear carries no data, so it becomes an empty element.
            this.writer.WriteStartElement("clear", MapPaintDocumentNS);
            this.writer.WriteEndElement();
        }

        private void WriteEllipseCommand(EllipseCommand command)
        {
            // x and y are the center and rx and ry the radii, as passed through; the operation
            // code comes first.
            this.writer.WriteStartElement("ellipse", MapPaintDocumentNS);
            WriteOperationAttribute(command.Operation);
            WriteFloatAttribute("x", command.X);
            WriteFloatAttribute("y", command.Y);
            WriteFloatAttribute("rx", command.Rx);
            WriteFloatAttribute("ry", command.Ry);
            this.writer.WriteEndElement();
        }

        private void WriteIconCommand(IconCommand command)
        {
            this.writer.WriteStartElement("icon", MapPaintDocumentNS);
            // An icon gives only a width and two alignments, then one place child for each
            // position where it is drawn.
            this.writer.WriteAttributeString("loc", command.ImageLocation);
            WriteFloatAttribute("w", command.Width);
            WriteAlignAttribute("h-align", command.HorizontalAlignment);
            WriteAlignAttribute("v-align", command.VerticalAlignment);
            WriteShapePlacements(command.Placements);
            this.writer.WriteEndElement();
        }

        private void WriteBitmapCommand(BitmapCommand command)
        {
            this.writer.WriteStartElement("bitmap", MapPaintDocumentNS);
            // Only the bitmap's file name is stored, so the reader must load the image from that
            // location.
            this.writer.WriteAttributeString("loc", command.Bitmap.FileName);
            WriteFloatAttribute("x", command.X);
            WriteFloatAttribute("y", command.Y);
            WriteFloatAttribute("w", command.Width);
            WriteFloatAttribute("h", command.Height);
            this.writer.WriteEndElement();
        }

        private void WriteLinesCommand(LinesCommand command)
        {
            this.writer.WriteStartElement("l", MapPaintDocumentNS);
            // Points become SVG path data; lines pass false as the last argument where polygons
            // and multipolygon rings pass true, and they carry no operation attribute.
            this.writer.WriteAttributeString("d", SvgDocumentBuilder.FromPointsToSvgPathData(command.Points, 1, RoundToDecimals, false));
            this.writer.WriteEndElement();
        }

        private void WriteMultipolygonCommand(MultipolygonCommand command)
        {
            // The path is written as child elements: outer rings as p and inner rings as pi, in
            // path order.
            this.writer.WriteStartElement("mp", MapPaintDocumentNS);
            WriteOperationAttribute(command.Operation);
            WritePath(command.Path);
            this.writer.WriteEndElement();
        }

        private void WritePolygonCommand(PolygonCommand command)
        {
            this.writer.WriteStartElement("p", MapPaintDocumentNS);
            WriteOperationAttribute(command.Operation);
            this.writer.WriteAttributeString("d", SvgDocumentBuilder.FromPointsToSvgPathData(command.Points, 1, RoundToDecimals, true));
            this.writer.WriteEndElement();
        }

        private void WriteRectangleCommand(RectangleCommand command)
        {
            this.writer.WriteStartElement("rect", MapPaintDocumentNS);
            WriteOperationAttribute(command.Operation);
            WriteFloatAttribute("x", command.X);
            WriteFloatAttribute("y", command.Y);
            WriteFloatAttribute("w", command.Width);
            WriteFloatAttribute("h", command.Height);
            this.writer.WriteEndElement();
        }

        private void WriteShapeCommand(ShapeCommand command)
        {
            // The layout is shape, then shape-def holding the rotation and one child for the
            // geometry, then the place elements; a shape of any type other than the three handled
            // gives a shape-def with only its rotation.
            this.writer.WriteStartElement("shape", MapPaintDocumentNS);
            WriteOperationAttribute(command.Operation);
            this.writer.WriteStartElement("shape-def", MapPaintDocumentNS);
            WriteFloatAttribute("r", command.Shape.Rotation);
            if (command.Shape is RectangleShape)
            {
                RectangleShape shape = (RectangleShape)command.Shape;
                this.writer.WriteStartElement("rect", MapPaintDocumentNS);
                WriteFloatAttribute("x", shape.X);
                WriteFloatAttribute("y", shape.Y);
                WriteFloatAttribute("w", shape.Width);
                WriteFloatAttribute("h", shape.Height);
                this.writer.WriteEndElement();
            }
            else if (command.Shape is EllipseShape)
            {
                EllipseShape shape = (EllipseShape)command.Shape;
                this.writer.WriteStartElement("ellipse", MapPaintDocumentNS);
                WriteFloatAttribute("x", shape.X);
                WriteFloatAttribute("y", shape.Y);
                WriteFloatAttribute("rx", shape.RX);
                WriteFloatAttribute("ry", shape.RY);
                this.writer.WriteEndElement();
            }
            else if (command.Shape is CustomShape)
            {
                CustomShape shape = (CustomShape)command.Shape;
                this.writer.WriteStartElement("custom", MapPaintDocumentNS);
                WriteFloatAttribute("x-scale", shape.XScale);
                WriteFloatAttribute("y-scale", shape.YScale);
                // The custom shape's drawing commands are stored as one string attribute built by
                // ShapeDefinitionWriter.
                this.writer.WriteAttributeString("def", ShapeDefinitionWriter.ShapeDefinitionToString(shape.Commands));
                this.writer.WriteEndElement();
            }
            this.writer.WriteEndElement();
            WriteShapePlacements(command.Placements);
            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Each style property becomes a child element named by its key with the value as text;
        /// `continue` inside the switch skips to the next property, so values equal to their
        /// default are not written. For example, pen-width 1 is left out while 2.5 is written as
        /// "2.5". A key not listed below throws and stops the whole write.
        /// </summary>
        private void WriteStyle(Valtenor.Cartography.PaintStyling style)
        {
            this.writer.WriteStartElement("style", MapPaintDocumentNS);
            foreach (var item in style.EnumerateProperties())
            {
                string value;
                switch (item.Key)
                {
                    case "fill-color":
                    case "fill-hatch-color":
                    case "font-color":
                    case "line-hatch-color":
                    case "pen-color":
                    case "text-outline-color":
                        // The value is read as an int RGB; an RGB of 0 is treated as the default
                        // and skipped, so a black color is not written either.
                        GisColor gc = GisColor.FromRgb((int)item.Value);
                        if (gc.Rgb == 0)
                        {
                            continue;
                        }
                        value = gc.ToRgbString();
                        break;
                    case "fill-hatch":
                    case "line-hatch":
                        HatchStyle hatch = (HatchStyle)item.Value;
                        if (hatch == HatchStyle.Solid)
                        {
                            continue;
                        }
                        // Enum values are written by name in lower case.
                        value = hatch.ToString().ToLowerInvariant();
                        break;
                    case "fill-hatch-opacity":
                    case "fill-opacity":
                    case "font-opacity":
                    case "line-hatch-opacity":
                    case "pen-opacity":
                    case "text-line-spacing":
                    case "text-outline-opacity":
                    case "font-stretch":
                    case "pen-width":
                        // The values under these keys count as default when AlmostEquals 1, so an
                        // opacity of 1 or a line spacing of 1 is left out.
                        float floatValue = (float)item.Value;
                        if (floatValue.AlmostEquals(1))
                        {
                            continue;
                        }
                        value = floatValue.ToString(CultureInfo.InvariantCulture);
                        break;
                    case "text-letter-spacing":
                        float letterSpacing = (float)item.Value;
                        // Letter spacing uses 0 as its default instead of 1.
                        if (letterSpacing.IsZero())
                        {
                            continue;
                        }
                        value = letterSpacing.ToString(CultureInfo.InvariantCulture);
                        break;
                    case "font-size":
                    case "text-outline-width":
                        // Font size and outline width have no default check and are always
                        // written, even when zero.
                        value = ((float)item.Value).ToString(CultureInfo.InvariantCulture);
                        break;
                    case "fill-texture-image":
                        ResourceLocation location = (ResourceLocation)item.Value;
                        // A missing location object and an empty location string are both treated
                        // as no texture.
                        if (location == null || String.IsNullOrEmpty(location.Location))
                        {
                            continue;
                        }
                        value = location.Location;
                        break;
                    case "font-family":
                        string fontName = (string)item.Value;
                        if (string.IsNullOrEmpty(fontName))
                        {
                            continue;
                        }
                        value = fontName;
                        break;
                    case "font-bold":
                    case "font-italic":
                    case "font-underlined":
                        bool setting = (bool)item.Value;
                        // Only true flags are written, as "true".
                        if (!setting)
                        {
                            continue;
                        }
                        value = setting.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
                        break;
                    case "painting-smoothing-antialiased":
                        bool aasetting = (bool)item.Value;
                        // The reverse of the font flags: antialiasing is written only when off, as
                        // "false".
                        if (aasetting)
                        {
                            continue;
                        }
                        value = aasetting.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
                        break;
                    case "line-dashes":
                        // Dash lengths are joined with commas in invariant culture, so {4, 2.5}
                        // becomes "4,2.5"; there is no default check here.
                        value = ((float[])item.Value).Concat(x => x.ToString(CultureInfo.InvariantCulture), ",");
                        break;
                    case "line-style":
                        DashStyle dashStyle = (DashStyle)item.Value;
                        if (dashStyle == DashStyle.Solid)
                        {
                            continue;
                        }
                        value = dashStyle.ToString().ToLowerInvariant();
                        break;
                    case "line-end-cap":
                    case "line-start-cap":
                        LineCap cap = (LineCap)item.Value;
                        if (cap == LineCap.None)
                        {
                            continue;
                        }
                        value = cap.ToString().ToLowerInvariant();
                        break;
                    case "line-join":
                        LineJoin lineJoin = (LineJoin)item.Value;
                        // Round joins are the default here, while the cap default is None and the
                        // dash-style default is Solid.
                        if (lineJoin == LineJoin.Round)
                        {
                            continue;
                        }
                        value = lineJoin.ToString().ToLowerInvariant();
                        break;
                    default:
                        throw new InvalidOperationException("Property not supported");
                }
                // WriteElementString escapes the value as element text, so font names or locations
                // with markup characters stay valid XML.
                this.writer.WriteElementString(item.Key, MapPaintDocumentNS, value);
            }
            this.writer.WriteEndElement();
        }

        private void WriteTextCommand(TextCommand command)
        {
            this.writer.WriteStartElement("t", MapPaintDocumentNS);
            WriteFloatAttribute("x", command.X);
            WriteFloatAttribute("y", command.Y);
            // int.MaxValue is used as "no limit", in which case max-width is left out.
            if (command.MaxWidth != int.MaxValue)
            {
                WriteFloatAttribute("max-width", command.MaxWidth);
            }
            WriteAlignAttribute("h-align", command.HorizontalAlign);
            WriteAlignAttribute("v-align", command.VerticalAlign);
            // Text is written as element content after all attributes, since XmlWriter does not
            // accept attributes once content has begun.
            this.writer.WriteString(command.Text);
            this.writer.WriteEndElement();
        }

        private void WriteTextOnPathCommand(TextOnPathCommand command)
        {
            this.writer.WriteStartElement("tp", MapPaintDocumentNS);
            this.WriteFloatAttribute("pos", command.Position);
            // Compression of 1, a line offset of 0 and forward direction are the defaults and are
            // not written; only a reversed direction adds forward="false".
            if (!command.TextCompression.AlmostEquals(1))
            {
                WriteFloatAttribute("compression", command.TextCompression);
            }
            if (command.LineOffset.IsNotZero())
            {
                WriteFloatAttribute("line-offset", command.LineOffset);
            }
            if (!command.ForwardDirection)
            {
                this.writer.WriteAttributeString("forward", command.ForwardDirection.ToString().ToLowerInvariant());
            }
            // The path the text follows uses the same unclosed path form as lines.
            this.writer.WriteAttributeString("d", SvgDocumentBuilder.FromPointsToSvgPathData(command.Points, 1, RoundToDecimals, false));
            this.writer.WriteString(command.Text);
            this.writer.WriteEndElement();
        }

        private void WriteTilesCommand(TilesCommand command)
        {
            this.writer.WriteStartElement("tiles", MapPaintDocumentNS);
            // Tiles default to background drawing at full intensity, so only departures from those
            // are written.
            if (!command.Tiles.DrawInBackground)
            {
                this.writer.WriteAttributeString("in-background", command.Tiles.DrawInBackground.ToString().ToLowerInvariant());
            }
            if (!command.Tiles.Intensity.AlmostEquals(1d))
            {
                this.WriteFloatAttribute("intensity", command.Tiles.Intensity);
            }
            // Each tile's view rectangle is written in the same x, y, w, h form as rectangles and
            // bitmaps.
            foreach (TilePlacement tile in command.Tiles.Tiles)
            {
                this.writer.WriteStartElement("tile", MapPaintDocumentNS);
                this.writer.WriteAttributeString("loc", tile.Tile.FileName);
                this.WriteFloatAttribute("x", tile.ViewRectangle.X);
                this.WriteFloatAttribute("y", tile.ViewRectangle.Y);
                this.WriteFloatAttribute("w", tile.ViewRectangle.Width);
                this.WriteFloatAttribute("h", tile.ViewRectangle.Height);
                this.writer.WriteEndElement();
            }
            this.writer.WriteEndElement();
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private void WritePath(PaintingPath path)
        {
            // Only outer and inner polygon actions produce output; other action types in the path
            // are skipped.
            foreach (IPaintingPathAction action in path.Actions)
            {
                if (action is OuterPolygonPathAction)
                {
                    OuterPolygonPathAction polyaction = (OuterPolygonPathAction)action;
                    this.writer.WriteStartElement("p", MapPaintDocumentNS);
                    this.writer.WriteAttributeString("d", SvgDocumentBuilder.FromPointsToSvgPathData(polyaction.Points, 1, RoundToDecimals, true));
                    this.writer.WriteEndElement();
                    continue;
                }
                if (action is InnerPolygonPathAction)
                {
                    InnerPolygonPathAction polyaction = (InnerPolygonPathAction)action;
                    this.writer.WriteStartElement("pi", MapPaintDocumentNS);
                    this.writer.WriteAttributeString("d", SvgDocumentBuilder.FromPointsToSvgPathData(polyaction.Points, 1, RoundToDecimals, true));
                    this.writer.WriteEndElement();
                    continue;
                }
            }
        }

        private void WriteShapePlacements(IEnumerable<ShapePlacement> placements)
        {
            foreach (ShapePlacement placement in placements)
            {
                this.writer.WriteStartElement("place", MapPaintDocumentNS);
                this.WriteFloatAttribute("x", placement.X);
                this.WriteFloatAttribute("y", placement.Y);
                // Rotation is left out when zero, so a place element usually has only x and y.
                if (placement.Rotation.IsNotZero())
                {
                    this.WriteFloatAttribute("r", placement.Rotation);
                }
                this.writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The paint operation is written as a one- or two-letter code in the o attribute; a value
        /// outside the three cases throws.
        /// </summary>
        private void WriteOperationAttribute(PaintOperation operation)
        {
            string operationName;
            switch (operation)
            {
                case PaintOperation.Outline:
                    operationName = "o";
                    break;
                case PaintOperation.Fill:
                    operationName = "f";
                    break;
                case PaintOperation.FillAndOutline:
                    operationName = "fo";
                    break;
                default:
                    throw new InvalidOperationException();
            }
            this.writer.WriteAttributeString("o", operationName);
        }

        /// <summary>
        /// Alignment is written as n, c or f; a value outside the three cases throws.
        /// </summary>
        private void WriteAlignAttribute(string attributeName, Alignment alignment)
        {
            string alignName;
            switch (alignment)
            {
                case Alignment.Near:
                    alignName = "n";
                    break;
                case Alignment.Center:
                    alignName = "c";
                    break;
                case Alignment.Far:
                    alignName = "f";
                    break;
                default:
                    throw new InvalidOperationException();
            }
            this.writer.WriteAttributeString(attributeName, alignName);
        }

        private void WriteFloatAttribute(string attributeName, double value)
        {
            // Math.Round uses banker's rounding for exact midpoints, and invariant culture keeps a
            // dot as the decimal separator; 5.0 is written as "5" and 0.12349 as "0.123".
            this.writer.WriteAttributeString(attributeName, Math.Round(value, RoundToDecimals).ToString(CultureInfo.InvariantCulture));
        }
    }
}
