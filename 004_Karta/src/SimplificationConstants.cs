/*
 * Minimum squared distances, fine 1.5 and coarse 4.0, which is distance 2.
 */
namespace Karta
{
    public static class SimplificationConstants
    {
        #region Constants

        public const float MinSquareDistanceFine = 1.5f;
        public const float MinSquareDistanceCoarse = 4.0f;

        #endregion
    }
}
