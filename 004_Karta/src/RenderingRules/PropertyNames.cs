/*
 * Constant names of the style properties that rendering rules can set, all lowercase and
 * hyphenated and grouped by a shared prefix such as line-, text- or shape-. Because they are
 * const, each value is copied into every referencing assembly at compile time, so changing a value
 * only reaches callers once they are rebuilt. Referring to these names instead of repeating the
 * literals keeps each spelling in one place.
 */
namespace Karta.RenderingRules {
    public static class PropertyNames {
        /// <summary>
        /// Alignment and angle names carry no prefix, and text has its own text-align-horizontal
        /// and text-align-vertical pair further down.
        /// </summary>
        public const string AlignHorizontal = "align-horizontal";

        public const string AlignVertical = "align-vertical";

        public const string Angle = "angle";

        /// <summary>
        /// The four border- names give color, opacity, style and width. The same color and opacity
        /// pairing recurs in the fill-, line-, map- and text-halo- names.
        /// </summary>
        public const string BorderColor = "border-color";

        public const string BorderOpacity = "border-opacity";

        public const string BorderStyle = "border-style";

        public const string BorderWidth = "border-width";

        public const string Curved = "curved";

        /// <summary>
        /// Fill names cover a plain color, a hatch with its own color and opacity, and a texture.
        /// </summary>
        public const string FillColor = "fill-color";

        public const string FillHatch = "fill-hatch";

        public const string FillHatchColor = "fill-hatch-color";

        public const string FillHatchOpacity = "fill-hatch-opacity";

        public const string FillOpacity = "fill-opacity";

        public const string FillTexture = "fill-texture";

        /// <summary>
        /// The font names mirror the CSS font properties that have the same names.
        /// </summary>
        public const string FontFamily = "font-family";

        public const string FontSize = "font-size";

        public const string FontStretch = "font-stretch";

        public const string FontStyle = "font-style";

        public const string FontWeight = "font-weight";

        public const string IconImage = "icon-image";

        public const string IconWidth = "icon-width";

        /// <summary>
        /// Line names repeat the hatch trio used for fills. They add start and end caps, join,
        /// style and width, plus an offset with its own miter limit and sides.
        /// </summary>
        public const string LineColor = "line-color";

        public const string LineEndCap = "line-end-cap";

        public const string LineHatch = "line-hatch";

        public const string LineHatchColor = "line-hatch-color";

        public const string LineHatchOpacity = "line-hatch-opacity";

        public const string LineJoin = "line-join";

        public const string LineOpacity = "line-opacity";

        public const string LineOffset = "line-offset";

        public const string LineOffsetMiterLimit = "line-offset-miter-limit";

        public const string LineOffsetSides = "line-offset-sides";

        public const string LineStartCap = "line-start-cap";

        public const string LineStyle = "line-style";

        public const string LineWidth = "line-width";

        /// <summary>
        /// Map-wide names set the background and sea appearance, and only the sea also takes a
        /// texture.
        /// </summary>
        public const string MapBackgroundColor = "map-background-color";

        public const string MapBackgroundOpacity = "map-background-opacity";

        public const string MapSeaColor = "map-sea-color";

        public const string MapSeaOpacity = "map-sea-opacity";

        public const string MapSeaTexture = "map-sea-texture";

        /// <summary>
        /// max-zoom and min-zoom are separate names, so a zoom range is expressed as two
        /// properties.
        /// </summary>
        public const string MaxZoom = "max-zoom";

        public const string MinZoom = "min-zoom";

        public const string PaintingCycle = "painting-cycle";

        public const string PlacementValue = "placement-value";

        /// <summary>
        /// There are seven shape names: the bare shape, plus aspect, def, mode, orientation, size
        /// and spacing.
        /// </summary>
        public const string Shape = "shape";

        public const string ShapeAspect = "shape-aspect";

        public const string ShapeDef = "shape-def";

        public const string ShapeMode = "shape-mode";

        public const string ShapeOrientation = "shape-orientation";

        public const string ShapeSize = "shape-size";

        public const string ShapeSpacing = "shape-spacing";

        /// <summary>
        /// Shield padding comes as four per-side names (bottom, left, right and top), plus a resize
        /// mode.
        /// </summary>
        public const string ShieldPaddingBottom = "shield-padding-bottom";

        public const string ShieldPaddingLeft = "shield-padding-left";

        public const string ShieldPaddingRight = "shield-padding-right";

        public const string ShieldPaddingTop = "shield-padding-top";

        public const string ShieldResizeMode = "shield-resize-mode";

        /// <summary>
        /// Text names form the largest group. They cover content (text and text-func), alignment,
        /// overlap avoidance, color, decoration, direction, halo, background image, spacing, width
        /// limit, offsets, opacity and orientation.
        /// </summary>
        public const string Text = "text";

        public const string TextFunc = "text-func";

        public const string TextAlignHorizontal = "text-align-horizontal";

        public const string TextAlignVertical = "text-align-vertical";

        public const string TextAvoidOverlaps = "text-avoid-overlaps";

        public const string TextColor = "text-color";

        public const string TextDecoration = "text-decoration";

        public const string TextDirection = "text-direction";

        public const string TextHaloColor = "text-halo-color";

        public const string TextHaloOpacity = "text-halo-opacity";

        public const string TextHaloWidth = "text-halo-width";

        public const string TextBackgroundImage = "text-background-image";

        public const string TextBackgroundOffsetHorizontal = "text-background-offset-horizontal";

        public const string TextBackgroundOffsetVertical = "text-background-offset-vertical";

        public const string TextBackgroundWidth = "text-background-width";

        public const string TextLetterSpacing = "text-letter-spacing";

        public const string TextLineSpacing = "text-line-spacing";

        public const string TextMaxWidth = "text-max-width";

        public const string TextOffsetHorizontal = "text-offset-horizontal";

        public const string TextOffsetVertical = "text-offset-vertical";

        public const string TextOpacity = "text-opacity";

        public const string TextOrientation = "text-orientation";

        public const string TopmostLayer = "topmost-layer";
    }
}
