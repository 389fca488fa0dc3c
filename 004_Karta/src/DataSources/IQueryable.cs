using Valtenor.OsmLibrary.Features;

namespace Karta.DataSources
{
    /// <summary>
    /// A layer or source whose features can be looked up by feature queries (the rules processor
    /// and the query tools use its executor). Not to be mixed up with System.Linq.IQueryable.
    /// </summary>
    public interface IQueryable
    {
        IFeatureQueryExecutor FeatureQueryExecutor { get; }
    }
}
