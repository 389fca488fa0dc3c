/*
 * Turns an in-memory SVG element tree into XML. Write opens the target through the file system and
 * may wrap it in gzip. WriteToStream then creates an XmlWriter and keeps it in a field for the
 * whole pass, so one instance handles one document at a time. WriteElement sends each element to a
 * writer for its kind, and container writers call back into WriteElement for every child. Each
 * kind writes its start tag, then its attributes, then title and desc, then children or text, then
 * its end tag. Numbers go through one invariant-culture pattern, and unset values produce no
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using Valtenor.Common.FileSystem;
using Karta.Painting.Svg.SvgDom;

namespace Karta.Painting.Svg.SvgXml
{
    /// <summary>
    /// Writes an in-memory SVG document as an SVG 1.1 XML file, or as gzip-compressed SVGZ.
    /// Groups marked as layers carry Inkscape's layer attributes.
    /// </summary>
    public class SvgWriter : ISvgWriter
    {
        public const string SvgNamespace = "http://www.w3.org/2000/svg";
        public const string XLinkNamespace = "http://www.w3.org/1999/xlink";
        public const string InkscapeNamespace = "http://www.inkscape.org/namespaces/inkscape";

        /// <summary>
        /// Decimals kept for lengths, path data and transforms; one more than the converters round
        /// to by default, so nothing they computed is lost.
        /// </summary>
        private const int RoundToDecimals = 3;

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(SvgWriter));

        private readonly IFileSystem fileSystem;
        /// <summary>
        /// With RoundToDecimals = 3 this is "0.###": 12.34567 gives "12.346", 5.0 gives "5" and 0.1
        /// gives "0.1", because '#' drops trailing zeros.
        /// </summary>
        private readonly string valueFormat = "0." + new string('#', RoundToDecimals);
        private XmlWriter writer;

        public SvgWriter(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        /// <summary>
        /// The file is replaced if it exists. With compress the same XML is written through gzip,
        /// which is what a .svgz file holds.
        /// </summary>
        public void Write(ISvgDocument svgDocument, string fileName, bool compress)
        {
            if (log.IsDebugEnabled) {
                log.DebugFormat("Writing SVG document to '{0}' (compressed: {1})", fileName, compress);
            }

            // The gzip stream is disposed inside the outer using, which writes its final block and
            // trailer before the file stream is closed.
            using (Stream stream = fileSystem.OpenFileToWrite(fileName)) {
                if (compress) {
                    using (GZipStream gzipStream = new GZipStream(stream, CompressionMode.Compress)) {
                        WriteToStream(svgDocument, gzipStream);
                    }
                } else {
                    WriteToStream(svgDocument, stream);
                }
            }
        }

        private void WriteToStream(ISvgDocument svgDocument, Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Passing false means no byte order mark is written before the XML declaration.
            settings.Encoding = new UTF8Encoding(false);
            // Disposing the XmlWriter flushes its buffered output into the stream, and this must
            // happen before the gzip or file stream is closed by the caller.
            using (writer = XmlWriter.Create(stream, settings)) {
                // The false argument writes standalone="no" into the XML declaration.
                writer.WriteStartDocument(false);
                WriteElement(svgDocument.RootElement);
                writer.WriteEndDocument();
            }
            // Clears the field so that no disposed writer remains after the pass, whether the
            // document was written or an exception was thrown inside the using.
            writer = null;
        }

        /// <summary>
        /// The interface tests run from the most specific kind to the most general; an element of
        /// any other kind cannot be written.
        /// </summary>
        private void WriteElement(ISvgElement element)
        {
            // The first matching test wins. For example, an object that implements both
            // ISvgPatternElement and ISvgGElement is written as a pattern, because the pattern
            // test comes earlier.
            if (element is ISvgSvgElement) {
                WriteSvgElement((ISvgSvgElement) element);
            } else if (element is ISvgDefsElement) {
                WriteContainer("defs", (ISvgElementContainer) element);
            } else if (element is ISvgSymbolElement) {
                WriteSymbolElement((ISvgSymbolElement) element);
            } else if (element is ISvgClipPathElement) {
                WriteClipPathElement((ISvgClipPathElement) element);
            } else if (element is ISvgPatternElement) {
                WritePatternElement((ISvgPatternElement) element);
            } else if (element is ISvgGElement) {
                WriteGElement((ISvgGElement) element);
            } else if (element is ISvgPathElement) {
                WritePathElement((ISvgPathElement) element);
            } else if (element is ISvgRectElement) {
                WriteRectElement((ISvgRectElement) element);
            } else if (element is ISvgCircleElement) {
                WriteCircleElement((ISvgCircleElement) element);
            } else if (element is ISvgEllipseElement) {
                WriteEllipseElement((ISvgEllipseElement) element);
            } else if (element is ISvgImageElement) {
                WriteReferenceElement("image", element, ((ISvgImageElement) element).Href);
            } else if (element is ISvgUseElement) {
                WriteReferenceElement("use", element, ((ISvgUseElement) element).Href);
            } else if (element is ISvgTextElement) {
                WriteTextElement((ISvgTextElement) element);
            } else {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture,
                    "SVG element '{0}' is not supported", element.GetType().Name));
            }
        }

        private void WriteSvgElement(ISvgSvgElement element)
        {
            writer.WriteStartElement("svg", SvgNamespace);
            // Declaring the xlink and inkscape prefixes once on the root lets every later
            // namespaced attribute, such as xlink:href or inkscape:groupmode, reuse them, because
            // XmlWriter looks up a prefix already in scope for the namespace URI.
            writer.WriteAttributeString("xmlns", "xlink", null, XLinkNamespace);
            writer.WriteAttributeString("xmlns", "inkscape", null, InkscapeNamespace);
            writer.WriteAttributeString("version", "1.1");
            // Only width and height come from the root viewport; its x and y are never written.
            if (element.Viewport != null) {
                WriteLengthAttribute("width", element.Viewport.Width);
                WriteLengthAttribute("height", element.Viewport.Height);
            }
            WriteCommonAttributes(element);
            WriteChildren(element);
            writer.WriteEndElement();
        }

        /// <summary>
        /// A symbol used without its own size would clip what lies left of or above its origin,
        /// so symbols are written with visible overflow unless their style says otherwise.
        /// </summary>
        private void WriteSymbolElement(ISvgSymbolElement element)
        {
            writer.WriteStartElement("symbol", SvgNamespace);
            // The overflow value is written as a presentation attribute. It is skipped when the
            // style already has an overflow property.
            if (element.Style == null || !element.Style.HasProperty(SvgStyleProperties.Overflow)) {
                writer.WriteAttributeString(SvgStyleProperties.Overflow, "visible");
            }
            WriteCommonAttributes(element);
            WriteChildren(element);
            writer.WriteEndElement();
        }

        private void WriteClipPathElement(ISvgClipPathElement element)
        {
            writer.WriteStartElement("clipPath", SvgNamespace);
            // Left out when unset; a null ClipPathUnits writes no attribute.
            WriteStringAttribute("clipPathUnits", element.ClipPathUnits);
            WriteCommonAttributes(element);
            WriteChildren(element);
            writer.WriteEndElement();
        }

        private void WritePatternElement(ISvgPatternElement element)
        {
            writer.WriteStartElement("pattern", SvgNamespace);
            WriteStringAttribute("patternUnits", element.PatternUnits);
            WriteStringAttribute("patternContentUnits", element.PatternContentUnits);
            // The pattern's viewport gives its x, y, width and height; a null viewport writes none
            // of them.
            WriteViewportAttributes(element.Viewport);
            WriteCommonAttributes(element);
            WriteChildren(element);
            writer.WriteEndElement();
        }

        private void WriteGElement(ISvgGElement element)
        {
            writer.WriteStartElement("g", SvgNamespace);
            WriteCommonAttributes(element);
            if (element.IsLayer) {
                // These namespaced attributes are written after the common ones but before
                // WriteChildren, because XmlWriter throws if an attribute is written after child
                // content has started.
                writer.WriteAttributeString("groupmode", InkscapeNamespace, "layer");
            }
            // The label is written whenever it is set, even for a group that is not marked as a
            // layer.
            WriteStringAttribute("label", InkscapeNamespace, element.LayerLabel);
            WriteChildren(element);
            writer.WriteEndElement();
        }

        private void WriteContainer(string elementName, ISvgElementContainer element)
        {
            writer.WriteStartElement(elementName, SvgNamespace);
            WriteCommonAttributes(element);
            WriteChildren(element);
            writer.WriteEndElement();
        }

        private void WritePathElement(ISvgPathElement element)
        {
            writer.WriteStartElement("path", SvgNamespace);
            WriteCommonAttributes(element);
            // Path data is rounded to the same number of decimals as every other number, but
            // through its own builder rather than valueFormat.
            writer.WriteAttributeString("d", new SvgPathDataBuilder().Build(element, RoundToDecimals));
            WriteDescriptions(element);
            writer.WriteEndElement();
        }

        private void WriteRectElement(ISvgRectElement element)
        {
            writer.WriteStartElement("rect", SvgNamespace);
            WriteCommonAttributes(element);
            // A rect is passed as its own viewport, so its x, y, width and height are written by
            // the same helper used for image, use and pattern.
            WriteViewportAttributes(element);
            WriteDescriptions(element);
            writer.WriteEndElement();
        }

        private void WriteCircleElement(ISvgCircleElement element)
        {
            writer.WriteStartElement("circle", SvgNamespace);
            WriteCommonAttributes(element);
            WriteLengthAttribute("cx", element.CX);
            WriteLengthAttribute("cy", element.CY);
            WriteLengthAttribute("r", element.R);
            WriteDescriptions(element);
            writer.WriteEndElement();
        }

        private void WriteEllipseElement(ISvgEllipseElement element)
        {
            writer.WriteStartElement("ellipse", SvgNamespace);
            WriteCommonAttributes(element);
            WriteLengthAttribute("cx", element.CX);
            WriteLengthAttribute("cy", element.CY);
            WriteLengthAttribute("rx", element.RX);
            WriteLengthAttribute("ry", element.RY);
            WriteDescriptions(element);
            writer.WriteEndElement();
        }

        /// <summary>
        /// An image or use element: its viewport and the xlink:href of what it shows.
        /// </summary>
        private void WriteReferenceElement(string elementName, ISvgElement element, string href)
        {
            writer.WriteStartElement(elementName, SvgNamespace);
            WriteCommonAttributes(element);
            WriteViewportAttributes(element.Viewport);
            // Written in the xlink namespace. For an image filled by EmbedImage this is the whole
            // base64 data URI, which can be very long.
            WriteStringAttribute("href", XLinkNamespace, href);
            WriteDescriptions(element);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The per-glyph lists become space-separated attribute values; spaces in the text are kept
        /// as they are.
        /// </summary>
        private void WriteTextElement(ISvgTextElement element)
        {
            writer.WriteStartElement("text", SvgNamespace);
            // The xml prefix is predefined, so XmlWriter needs no namespace URI for it.
            writer.WriteAttributeString("xml", "space", null, "preserve");
            WriteCommonAttributes(element);
            WriteLengthListAttribute("x", element.X);
            WriteLengthListAttribute("y", element.Y);
            WriteLengthListAttribute("dx", element.DX);
            WriteLengthListAttribute("dy", element.DY);
            // Rotation angles are plain numbers with no unit; for example, angles 12.5 and 90 give
            // rotate="12.5 90".
            WriteListAttribute("rotate", element.Rotate.Select(angle => angle.ToString(valueFormat, CultureInfo.InvariantCulture)));
            WriteDescriptions(element);
            // The text is written after title and desc, because those child elements must come
            // before the text content. XmlWriter escapes characters such as '<' and '&'.
            writer.WriteString(element.Text);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Attributes every element can have: id, class, style, clip-path and transform. Unset
        /// ones are left out.
        /// </summary>
        private void WriteCommonAttributes(ISvgElement element)
        {
            WriteStringAttribute("id", element.Id);

            ISvgStylable stylable = element as ISvgStylable;
            if (stylable != null) {
                WriteStringAttribute("class", stylable.ClassName);
                // Properties are joined as key:value pairs separated by ';' with no trailing
                // separator; for example, fill red and stroke none give "fill:red;stroke:none". An
                // empty style writes no attribute.
                if (stylable.Style != null && !stylable.Style.IsEmpty) {
                    StringBuilder style = new StringBuilder();
                    foreach (KeyValuePair<string, string> property in stylable.Style.EnumerateProperties()) {
                        if (style.Length > 0) {
                            style.Append(';');
                        }
                        style.Append(property.Key).Append(':').Append(property.Value);
                    }
                    writer.WriteAttributeString("style", style.ToString());
                }
            }

            WriteStringAttribute("clip-path", element.ClipPath);

            ISvgTransformable transformable = element as ISvgTransformable;
            if (transformable != null) {
                // Each entry formats itself and the entries are joined by spaces, giving for
                // example "translate(10,20) rotate(45)" in the order they were added. An empty
                // list writes nothing.
                WriteListAttribute("transform", transformable.Transformations.Select(transformation => transformation.ToString(valueFormat)));
            }
        }

        /// <summary>
        /// Title and description go first, before any child element.
        /// </summary>
        private void WriteDescriptions(ISvgElement element)
        {
            ISvgStylable stylable = element as ISvgStylable;
            if (stylable == null) {
                return;
            }
            // Title and Description are separate objects on the element; only their Text goes into
            // the output, as element content.
            if (stylable.Title != null) {
                writer.WriteElementString("title", SvgNamespace, stylable.Title.Text);
            }
            if (stylable.Description != null) {
                writer.WriteElementString("desc", SvgNamespace, stylable.Description.Text);
            }
        }

        private void WriteChildren(ISvgElementContainer container)
        {
            // Title and desc are written before any child element, and only after all the
            // container's attributes.
            WriteDescriptions(container);
            foreach (ISvgElement child in container.Children) {
                WriteElement(child);
            }
        }

        private void WriteViewportAttributes(ISvgRectElement viewport)
        {
            if (viewport == null) {
                return;
            }
            WriteLengthAttribute("x", viewport.X);
            WriteLengthAttribute("y", viewport.Y);
            WriteLengthAttribute("width", viewport.Width);
            WriteLengthAttribute("height", viewport.Height);
        }

        private void WriteLengthAttribute(string attributeName, SvgLength length)
        {
            if (length != null) {
                writer.WriteAttributeString(attributeName, length.ToString(valueFormat));
            }
        }

        private void WriteLengthListAttribute(string attributeName, IList<SvgLength> lengths)
        {
            WriteListAttribute(attributeName, lengths.Select(length => length.ToString(valueFormat)));
        }

        /// <summary>
        /// The values separated by spaces; left out when there are none.
        /// </summary>
        private void WriteListAttribute(string attributeName, IEnumerable<string> values)
        {
            // The values are materialized first, so the count is known before anything is written
            // and the sequence is enumerated only once.
            List<string> list = values.ToList();
            if (list.Count > 0) {
                writer.WriteAttributeString(attributeName, string.Join(" ", list));
            }
        }

        private void WriteStringAttribute(string attributeName, string value)
        {
            // Only null is skipped; an empty string is still written, as an empty attribute.
            if (value != null) {
                writer.WriteAttributeString(attributeName, value);
            }
        }

        private void WriteStringAttribute(string attributeName, string namespaceUri, string value)
        {
            // The attribute's prefix comes from the declarations on the root svg element, such as
            // xlink or inkscape.
            if (value != null) {
                writer.WriteAttributeString(attributeName, namespaceUri, value);
            }
        }
    }
}
