namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
    /// <summary>
    /// A mask that leaves every cell's importance as it is.
    /// </summary>
    public class DummyImportMask : IImportMask
    {
        public float ApplyMask(int x, int y, float val)
        {
            return val;
        }
    }
}
