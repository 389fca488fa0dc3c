namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
    /// <summary>
    /// Base of objects that carry an integer tag; the greedy insertion keeps a triangle's heap
    /// position in it.
    /// </summary>
    public abstract class Labelled : ILabelled
    {
        public int Token { get; set; }
    }
}
