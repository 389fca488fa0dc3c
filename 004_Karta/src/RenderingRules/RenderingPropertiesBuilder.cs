/*
 * Declares the schema of every map rendering setting for the settings system. RegisterSettings
 * keeps the schema builder it receives and calls a registration helper once per property, with a
 * name, a description and a default. Each helper prefixes the name, so "line-width" becomes
 * "map.rendering.line-width", and tags the entry "local" or "global" under the "rendering"
 * metadata key. The helpers differ in how the property's type is supplied: a handler type built
 * with new(), a ready-made handler instance, or a self-describing value type.
 */
using Valtenor.Common.Props;
using Valtenor.Common.Props.PropertyTypes;
using Valtenor.OsmLibrary.Properties;
using Karta.MapElements;
using Karta.MapElements.ShapeDefinitions;
using Karta.Painting;
using Karta.RenderingRules.PropertyTypes;

namespace Karta.RenderingRules
{
    public class RenderingPropertiesBuilder : IUserSettingsProvider
    {
        /// <summary>
        /// Prepended to every registered name, so code that looks these properties up must use the
        /// full prefixed name.
        /// </summary>
        public const string RenderingPropertyNamePrefix = @"map.rendering.";

        /// <summary>
        /// Metadata key written on every property. Its value is one of the two constants below and
        /// separates per-feature settings from map-wide ones.
        /// </summary>
        public const string MetadataTagRendering = @"rendering";
        public const string MetadataTagRenderingValueLocal = @"local";
        public const string MetadataTagRenderingValueGlobal = @"global";
        //------------------------------------------
        private readonly ITypeHandlersFactory typeHandlersFactory;
        /// <summary>
        /// Null until RegisterSettings runs. Every registration helper dereferences it, so calling
        /// a public helper before RegisterSettings fails.
        /// </summary>
        private PropertiesSchemaBuilder builder;
        //------------------------------------------
        public RenderingPropertiesBuilder(ITypeHandlersFactory typeHandlersFactory)
        {
            this.typeHandlersFactory = typeHandlersFactory;
        }

        /// <summary>
        /// The field must be assigned first because every registration call below reads it. Calling
        /// this again with another builder registers everything into that builder and redirects
        /// later helper calls to it.
        /// </summary>
        public void RegisterSettings(PropertiesSchemaBuilder builder)
        {
            this.builder = builder;

            // These two handlers come from the injected factory instead of a parameterless
            // constructor. They are passed as instances to the shape-def and text registrations
            // further down.
            var shapeDefinitionTypeHandler = typeHandlersFactory.CreateTypeHandlerGeneric<ShapeDefinitionTypeHandler>();
            var labelDefinitionTypeHandler = typeHandlersFactory.CreateTypeHandlerGeneric<LabelDefinitionTypeHandler>();

            // The default is passed on as an untyped object, and nothing here checks it against
            // the handler. New properties should follow the default type already used with the
            // same handler: plain integers for ColorTypeHandler, NumericZoomableValue for
            // OpacityTypeHandler and NonnegativeValueTypeHandler, and strings for the font family,
            // style and weight handlers.
            RegisterProperty<AngleTypeHandler>(
                @"angle", @"Angle (in degrees)",
                0);

            RegisterProperty<ColorTypeHandler>(
                @"border-color", @"Border color",
                0);
            // Every opacity default is NumericZoomableValue(1), the same zoomable wrapper used for
            // the size and width properties.
            RegisterProperty<OpacityTypeHandler>(
                @"border-opacity", @"Border opacity",
                new NumericZoomableValue(1));
            RegisterProperty<DashStyleTypeHandler>(
                @"border-style", @"Border style",
                DashStyle.None);
            RegisterProperty<NonnegativeValueTypeHandler>(
                @"border-width", @"Border width",
                new NumericZoomableValue(10));

            RegisterProperty<BoolTypeHandler>(
                @"curved", @"Indicates whether polylines be drawn as curves",
                false);

            RegisterProperty<NonnegativeValueTypeHandler>(
                @"placement-value", @"The value of the feature used for automatic label placement",
                new NumericZoomableValue(1));

            RegisterProperty<ColorTypeHandler>(
                @"fill-color", @"Fill color",
                0);
            RegisterProperty<HatchStyleTypeHandler>(
                @"fill-hatch", @"Fill hatch",
                HatchStyle.Solid);
            RegisterProperty<ColorTypeHandler>(
                @"fill-hatch-color", @"Fill hatch second color",
                0);
            RegisterProperty<OpacityTypeHandler>(
                @"fill-hatch-opacity", @"Fill hatch second color opacity",
                new NumericZoomableValue(1));
            RegisterProperty<OpacityTypeHandler>(
                @"fill-opacity", @"Fill opacity",
                new NumericZoomableValue(1));
            // RegisterProperty2 takes the value type itself rather than a handler. The default
            // must be a ResourceLocation because the helper casts it to the type argument.
            RegisterProperty2<ResourceLocation>(
                @"fill-texture", @"Location of image to use as the fill texture",
                ResourceLocation.Empty);

            RegisterProperty<FontFamilyTypeHandler>(
                @"font-family", @"Font family",
                @"Arial");
            RegisterProperty<NonnegativeValueTypeHandler>(
                @"font-size", @"Font size",
                new NumericZoomableValue(8));
            RegisterProperty<AspectRatioTypeHandler>(
                @"font-stretch", @"Specifies how much to stretch the font on a horizontal axis (default value of 1 means no stretch)",
                new NumericZoomableValue(1));
            RegisterProperty<FontStyleTypeHandler>(
                @"font-style", @"Font style (normal/italic)",
                @"normal");
            RegisterProperty<FontWeightTypeHandler>(
                @"font-weight", @"Font weight (normal/bold)",
                @"normal");
           
            RegisterProperty<AlignmentTypeHandler>(
                @"align-horizontal", @"Horizontal alignment",
                Alignment.Center);

            RegisterProperty2<ResourceLocation>(
                @"icon-image", @"Location of icon image",
                ResourceLocation.Empty);
            RegisterProperty<NonnegativeValueTypeHandler>(
                @"icon-width", @"Icon width",
                new NumericZoomableValue(20));

            RegisterProperty<ColorTypeHandler>(
                @"line-color", @"Line color",
                0);
            RegisterProperty<LineCapTypeHandler>(
                @"line-end-cap", @"Line end cap type",
                LineCap.None);
            RegisterProperty<HatchStyleTypeHandler>(
                @"line-hatch", @"Line hatch",
                HatchStyle.Solid);
            RegisterProperty<ColorTypeHandler>(
                @"line-hatch-color", @"Line hatch second color",
                0);
            RegisterProperty<OpacityTypeHandler>(
                @"line-hatch-opacity", @"Line hatch second color opacity",
                new NumericZoomableValue(1));
            RegisterProperty<LineJoinTypeHandler>(
                @"line-join", @"Line join type",
                LineJoin.Round);
            RegisterProperty<OpacityTypeHandler>(
                @"line-opacity", @"Line opacity",
                new NumericZoomableValue(1));
            RegisterProperty<NonnegativeValueTypeHandler>(
                @"line-offset", @"Line offset",
                new NumericZoomableValue(0));
            // Uses the instance overload because this handler is constructed with an argument. The
            // 1 passed to its constructor is separate from the default NumericZoomableValue(2).
            RegisterProperty<MinNumericZoomableValueTypeHandler>(
                new MinNumericZoomableValueTypeHandler(1),
                @"line-offset-miter-limit", @"Miter limit for offset lines",
                new NumericZoomableValue(2));
            RegisterProperty<LineOffsetSidesTypeHandler>(
                @"line-offset-sides", @"Specifies on which sides to offset the line",
                LineOffsetSides.Both);
            RegisterProperty<LineCapTypeHandler>(
                @"line-start-cap", @"Line staty cap type",
                LineCap.None);
            RegisterProperty<DashStyleTypeHandler>(
                @"line-style", @"Line style",
                DashStyle.Solid);
            RegisterProperty<NonnegativeValueTypeHandler>(
                @"line-width", @"Line width",
                new NumericZoomableValue(3));

            // Only these map-wide background and sea settings go through RegisterGlobalProperty
            // and are tagged "global". Every other property in this method is tagged "local".
            RegisterGlobalProperty<ColorTypeHandler>(
                @"map-background-color", @"Background color of the map",
                -1);
            RegisterGlobalProperty<OpacityTypeHandler>(
                @"map-background-opacity", @"Opacity of the map background",
                new NumericZoomableValue(1));
            RegisterGlobalProperty<ColorTypeHandler>(
                @"map-sea-color", @"Color of the sea on the map",
                0xB5D0D0);
            RegisterGlobalProperty<OpacityTypeHandler>(
                @"map-sea-opacity", @"Opacity of the sea on the map",
                new NumericZoomableValue(1));
            RegisterProperty2<ResourceLocation>(
                @"map-sea-texture", @"Location of image to use as the texture for the sea on the map",
                ResourceLocation.Empty);

            // Zoom defaults are plain integers. A feature with no overrides is visible from zoom 1
            // through zoom 30.
            RegisterProperty<ZoomTypeHandler>(
                @"max-zoom", @"Maximum zoom level a feature is visible at",
                30);
            RegisterProperty<ZoomTypeHandler>(
                @"min-zoom", @"Minimum zoom level a feature is visible at",
                1);

            RegisterProperty<IntegerTypeHandler>(
                @"painting-cycle", @"The cycle in which this feature should be painted",
                -1);

            RegisterProperty<ShapeTypeHandlerTypeHandler>(
                @"shape", @"Shape to draw",
                ShapeType.Circle);
            RegisterProperty<AspectRatioTypeHandler>(
                @"shape-aspect", @"Custom shape's aspect ratio",
                new NumericZoomableValue(1));
            // Passes the factory-created handler from the top of the method. A four-argument call
            // with a handler first resolves to the public instance overload, not to the private
            // overload whose third parameter is a bool.
            RegisterProperty<ShapeDefinitionTypeHandler>(
                shapeDefinitionTypeHandler,
                @"shape-def", @"A definition of a custom shape",
                ShapeDefinition.Empty);
            RegisterProperty<ElementPlacementModeTypeHandler>(
                @"shape-mode", @"Specifies how the shapes should be drawn when the feature is of the line or the area type",
                ElementPlacementMode.Default);
            RegisterProperty<ElementOrientationTypeHandler>(
                @"shape-orientation", @"Specifies the orientation of the custom shape",
                ElementOrientation.Default);
            RegisterProperty<NonnegativeValueTypeHandler>(
                @"shape-size", @"Shape size (in pixels)",
                new NumericZoomableValue(20));
            RegisterProperty<NumericZoomableTypeHandler>(
                @"shape-spacing", @"Shape spacing",
                new NumericZoomableValue(2));

            RegisterProperty<NumericZoomableTypeHandler>(
                @"shield-padding-bottom", @"Bottom padding between the shield and the text (in pixels)",
                new NumericZoomableValue(3));
            RegisterProperty<NumericZoomableTypeHandler>(
                @"shield-padding-left", @"Left padding between the shield and the text (in pixels)",
                new NumericZoomableValue(3));
            RegisterProperty<NumericZoomableTypeHandler>(
                @"shield-padding-right", @"Right padding between the shield and the text (in pixels)",
                new NumericZoomableValue(3));
            RegisterProperty<NumericZoomableTypeHandler>(
                @"shield-padding-top", @"Top padding between the shield and the text (in pixels)",
                new NumericZoomableValue(3));
            RegisterProperty<ShieldResizeModeTypeHandler>(
                @"shield-resize-mode", @"How the shield should be resized according to text contents",
                ShieldResizeMode.Default);

            // The default label refers to the feature's "name" tag through
            // LabelDefinition.AsTagReference.
            RegisterProperty<LabelDefinitionTypeHandler>(
                labelDefinitionTypeHandler,
                @"text", @"Specifies the label to use as text of the feature",
                Karta.MapLabeling.Formatting.LabelDefinition.AsTagReference(@"name"));
            // The only property in this schema registered with a null default.
            RegisterProperty<StringTypeHandler>(
                @"text-func", @"Specifies the scripting function for generating text label",
                null);
            RegisterProperty<AlignmentTypeHandler>(
                @"text-align-horizontal", @"Horizontal alignment of the text",
                Alignment.Center);
            RegisterProperty<AlignmentTypeHandler>(
                @"text-align-vertical", @"Vertical alignment of the text",
                Alignment.Center);
            RegisterProperty<BoolTypeHandler>(
                @"text-avoid-overlaps", @"Indicates whether the text labels overlapping should be avoided",
                true);
            RegisterProperty2<ResourceLocation>(
                @"text-background-image", @"Location of image to be rendered below text",
                ResourceLocation.Empty);
            RegisterProperty<NumericZoomableTypeHandler>(
                @"text-background-offset-horizontal", @"How much to offset the text background image on its horizontal axis (in pixels)",
                new NumericZoomableValue(0));
            RegisterProperty<NumericZoomableTypeHandler>(
                @"text-background-offset-vertical", @"How much to offset the text background image on its vertical axis (in pixels)",
                new NumericZoomableValue(0));
            RegisterProperty<NonnegativeValueTypeHandler>(
                @"text-background-width", @"Width of the text background image",
                new NumericZoomableValue(10));
            RegisterProperty<ColorTypeHandler>(
                @"text-color", @"Text color",
                0);
            RegisterProperty<TextDecorationTypeHandler>(
                @"text-decoration", @"Text decoration (none/underline)",
                @"none");
            RegisterProperty<TextDirectionTypeHandler>(
                @"text-direction", @"Text direction (auto/rtl)",
                TextDirection.Auto);
            RegisterProperty<ColorTypeHandler>(
                @"text-halo-color", @"Color of the text halo (outline)",
                0xFFFFFF);
            RegisterProperty<OpacityTypeHandler>(
                @"text-halo-opacity", @"Opacity of the text halo (outline)",
                new NumericZoomableValue(1));
            RegisterProperty<NonnegativeValueTypeHandler>(
                @"text-halo-width", @"Width of the text halo (outline)",
                new NumericZoomableValue(10));
            RegisterProperty<NumericZoomableTypeHandler>(
                @"text-letter-spacing", @"Letter spacing for text (as ratio to font-size, 0 is the default)",
                new NumericZoomableValue(0));
            RegisterProperty<AspectRatioTypeHandler>(
                @"text-line-spacing", @"Line spacing for text (as ratio, 1 is the default normal spacing)",
                new NumericZoomableValue(1));
            RegisterProperty<AspectRatioTypeHandler>(
                @"text-max-width", @"Maximum width of the text (as aspect ratio to font-size)",
                new NumericZoomableValue(7));
            RegisterProperty<NumericZoomableTypeHandler>(
                @"text-offset-horizontal", @"How much to offset the text on its horizontal axis (as aspect ratio to font-size)",
                new NumericZoomableValue(0));
            RegisterProperty<NumericZoomableTypeHandler>(
                @"text-offset-vertical", @"How much to offset the text on its vertical axis (as aspect ratio to font-size)",
                new NumericZoomableValue(0));
            RegisterProperty<OpacityTypeHandler>(
                @"text-opacity", @"Text opacity",
                new NumericZoomableValue(1));
            RegisterProperty<ElementOrientationTypeHandler>(
                @"text-orientation", @"Specifies the orientation of the text on linear features",
                ElementOrientation.Default);

            RegisterProperty<BoolTypeHandler>(
                @"topmost-layer", @"Indicates whether to override the OSM layer tag and draw a feature as a topmost layer",
                false);

            RegisterProperty<AlignmentTypeHandler>(
                @"align-vertical", @"Vertical alignment",
                Alignment.Center);
        }

        /// <summary>
        /// Public entry point for local properties whose handler type can be created with new(). It
        /// forwards to the private overload with isLocal set to true.
        /// </summary>
        public void RegisterProperty<TPropertyType>(string propertyName, string propertyDescription, object defaultValue)
            where TPropertyType : ITypeHandler, new()
        {
            RegisterProperty<TPropertyType>(propertyName, propertyDescription, true, defaultValue);
        }

        /// <summary>
        /// For types that describe themselves, so no handler is involved. Add receives the default
        /// after a cast to TType, which throws InvalidCastException if the object is of another
        /// type. This helper always tags the property as local and has no global counterpart.
        /// </summary>
        public void RegisterProperty2<TType>(string propertyName, string propertyDescription, object defaultValue)
            where TType : ISelfDescribingType, new()
        {
            builder
                .Add<TType>(RenderingPropertyNamePrefix + propertyName, (TType)defaultValue)
                .Description(propertyDescription)
                .Meta(MetadataTagRendering, MetadataTagRenderingValueLocal);
        }

        /// <summary>
        /// Identical to the local form except that isLocal is false, so the metadata value becomes
        /// "global".
        /// </summary>
        public void RegisterGlobalProperty<TPropertyType>(string propertyName, string propertyDescription, object defaultValue)
            where TPropertyType : ITypeHandler, new()
        {
            RegisterProperty<TPropertyType>(propertyName, propertyDescription, false, defaultValue);
        }

        /// <summary>
        /// Used when the handler needs constructor arguments or comes from a factory. The given
        /// instance goes to AddWithTypeInstance, and the property is always tagged local.
        /// </summary>
        public void RegisterProperty<TPropertyType>(TPropertyType typeInstance, string propertyName, string propertyDescription, object defaultValue)
            where TPropertyType : ITypeHandler
        {
            builder
                .AddWithTypeInstance<TPropertyType>(RenderingPropertyNamePrefix + propertyName, typeInstance, defaultValue)
                .Description(propertyDescription)
                .Meta(MetadataTagRendering, MetadataTagRenderingValueLocal);
        }

        /// <summary>
        /// Shared body of the local and global helpers. AddOfType gets the handler type, the
        /// prefixed name and the default, then the description and the rendering metadata are
        /// chained onto the returned entry.
        /// </summary>
        private void RegisterProperty<TPropertyType>(string propertyName, string propertyDescription, bool isLocal, object defaultValue)
            where TPropertyType : ITypeHandler, new()
        {
            builder
                .AddOfType<TPropertyType>(RenderingPropertyNamePrefix + propertyName, defaultValue)
                .Description(propertyDescription)
                .Meta(MetadataTagRendering, isLocal ? MetadataTagRenderingValueLocal : MetadataTagRenderingValueGlobal);
        }
    }
}
