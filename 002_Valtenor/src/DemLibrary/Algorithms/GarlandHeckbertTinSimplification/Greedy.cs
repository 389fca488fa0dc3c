namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
    /// <summary>
    /// The Garland-Heckbert greedy insertion: the point with the largest error is added to the
    /// mesh again and again until the error or the point count reaches its limit.
    /// </summary>
    public class Greedy
    {
        /// <summary>
        /// Stops when no triangle's error exceeds errorThreshold or when the mesh holds pointLimit
        /// points (the mesh starts with its 4 corners).
        /// </summary>
        public void GreedyInsertion(GreedySubdivision mesh, float errorThreshold, int pointLimit)
        {
            while (mesh.PointsCount < pointLimit && mesh.maxError() > errorThreshold)
            {
                if (!mesh.greedyInsert())
                {
                    break;
                }
            }
        }
    }
}
