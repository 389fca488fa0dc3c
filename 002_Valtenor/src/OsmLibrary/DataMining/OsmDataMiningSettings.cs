using Valtenor.OsmLibrary.Specifications;

namespace Valtenor.OsmLibrary.DataMining
{
    /// <summary>
    /// What a data miner keeps.
    /// </summary>
    public class OsmDataMiningSettings
    {
        /// <summary>
        /// Gets or sets the condition the kept ways match.
        /// </summary>
        public ISpatialCondition WaysFilter { get; set; }

        /// <summary>
        /// Gets or sets the context the condition is evaluated in.
        /// </summary>
        public ISpatialConditionEvaluationContext SpatialConditionEvaluationContext { get; set; }
    }
}
