using System;
using Valtenor.Geometry;
using Valtenor.Common.Tasks;

namespace Karta
{
    /// <summary>
    /// Common data for layers and sources: extent, attribution and reloading.
    /// </summary>
    public interface IMapSource : IDisposable
    {
        #region Properties

        BoundingBox BoundingBox { get; }

        string AttributionText { get; set; }
                
        /// <summary>
        /// Textual description of the map source object
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Specifies if the map source can be reloaded.
        /// </summary>
        bool IsReloadable { get; }

        #endregion

        #region Functions

        /// <summary>
        /// Should only be called when IsReloadable is true.
        /// </summary>
        void Reload(ITaskExecutionContext taskExecutionContext);

        #endregion
    }
}
