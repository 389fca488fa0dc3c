/*
 * Holds options for SVG generation together with their defaults. In the shown code,
 * SvgDocumentBuilder reads RoundToDecimals both to round values and to build its decimal number
 * format.
 */
namespace Karta.Painting.Svg
{
    public class SvgGeneratorSettings
    {
        #region Constructors

        public SvgGeneratorSettings()
        {
        }

        #endregion

        #region Properties

        public string ExternalImagesDestinationDir { get; set; }

        public float FontHeightCorrectionFactor
        {
            get
            {
                return this.fontHeightCorrectionFactor;
            }
            set
            {
                this.fontHeightCorrectionFactor = value;
            }
        }

        public bool MakeExternalImageReferencesLocal
        {
            get
            {
                return this.makeExternalImageReferencesLocal;
            }
            set
            {
                this.makeExternalImageReferencesLocal = value;
            }
        }

        /// <summary>
        /// Defaults to 1. The painters and coordinate helpers multiply coordinates and pen widths
        /// by a rendering scale, and at 1 values are left unchanged.
        /// </summary>
        public float RenderingScale
        {
            get
            {
                return this.renderingScale;
            }
            set
            {
                this.renderingScale = value;
            }
        }

        /// <summary>
        /// Number of decimals written; the default 2 yields the format "0.##", and RoundDouble
        /// rounds to the same count.
        /// </summary>
        public int RoundToDecimals
        {
            get
            {
                return this.roundToDecimals;
            }
            set
            {
                this.roundToDecimals = value;
            }
        }

        public bool UsePrecisionTypography
        {
            get
            {
                return this.usePrecisionTypography;
            }
            set
            {
                this.usePrecisionTypography = value;
            }
        }

        #endregion

        #region Data

        /// <summary>
        /// Defaults: font height factor of two thirds, local external image references off, and
        /// precision typography on.
        /// </summary>
        private float fontHeightCorrectionFactor = 2f / 3f;
        private bool makeExternalImageReferencesLocal;
        private float renderingScale = 1.0f;
        private int roundToDecimals = 2;
        private bool usePrecisionTypography = true;

        #endregion
    }
}
