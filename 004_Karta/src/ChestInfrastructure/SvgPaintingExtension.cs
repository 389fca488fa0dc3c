/*
 * Registers SVG export support in the chest: a converters factory, the external images mapping,
 * two transient converters and the text renderer. Both converters answer for ISvgConverter as well
 * as for their own interface.
 */
using Karta.Painting.Svg;
using TreasureChest;

namespace Karta.ChestInfrastructure
{
    public class SvgPaintingExtension : ChestExtensionBase
    {
        public override void Initialize(IChestMaster chest)
        {
            base.Initialize(chest);

            chest
                .AddFactory<ISvgConvertersFactory>()
                .AddTransient<IExternalImagesMapping>()
                .AddTransient<ISvgConverter, ISvgConverterForInkscape, SvgConverterForInkscape>()
                .AddTransient<ISvgConverter, ISvgConverterForIllustrator, SvgConverterForIllustrator>()
                .AddTransient<ISvgTextRenderer>();
        }
    }
}
