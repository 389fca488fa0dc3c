/*
 * String constants for COLLADA input semantics and the up-axis value.
 */
namespace Karta.D3.Collada
{
    public static class ColladaConstants
    {
        #region Constants

        public const string Normal = "NORMAL";
        public const string Position = "POSITION";
        public const string TexCoord = "TEXCOORD";
        public const string Vertex = "VERTEX";
        /// <summary>
        /// Marks the Z axis as pointing up.
        /// </summary>
        public const string ZUp = "Z_UP";

        #endregion
    }
}
