using TreasureChest;
using Karta.Painting;
using Valtenor.Geometry.Algorithms.MapLabeling.ContourLabeling;
using Karta.Painting.Gdi;
using Valtenor.Geometry.MapLabeling.Toponymy;

namespace Karta.ChestInfrastructure
{
    /// <summary>
    /// Configures filling for follow-up extensions:
    /// * pooling for ITextFormatter and ITextMeasurer instances
    /// * auto-instantiation for toponymy-specific components (abbreviation expert, text splitter...)
    /// </summary>
    public class TextRenderingExtension : ChestExtensionBase
    {
        #region ChestExtensionBase implementation

        /// <summary>
        /// Registers text components with the chest: factories and plain registrations first, then
        /// pooled formatter and measurer types.
        /// </summary>
        public override void Initialize(IChestMaster chest)
        {
            // The base initialization runs before any registrations are added to the chest.
            base.Initialize(chest);
            ((IChestFilling)chest)
                .AddFactory<ITextFormatterFactory>()
                    .Add<IContoursLabelMeasurer>()
                    .Add<IKerningDatabase>()
                    .Add<ITextAbbreviationExpert>()
                    .Add<ITextSplitter, CommonTextSplitter>();
            ((IChestFilling)chest)
                .AddPooled<ITextFormatter>()
                .AddPooled<ITextMeasurer>();
        }

        #endregion
    }
}
