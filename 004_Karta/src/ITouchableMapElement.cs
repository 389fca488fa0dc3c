using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Deska.Texo.Menus;
using Karta.MapControlling;

namespace Karta
{
    /// <summary>
    /// A map element that can be hit, highlighted, edited and given a context menu.
    /// </summary>
    public interface ITouchableMapElement : IMapElement
    {
        #region Properties

        /// <summary>
        /// Editor object associated with the element - null if the element is not editable
        /// </summary>
        object EditableObject { get; }

        /// <summary>
        /// Bounds of map element geometry
        /// </summary>
        IGeometryBounds ElementGeoBounds { get; }

        #endregion

        #region Functions

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        IPointD2List ListElementEdges(IMapProjectionSystem mapProjection);

        IList<MenuItem> ListElementMenuItems();

        /// <summary>
        /// Highlight and Unhighlight are a pair on the same highlighter.
        /// </summary>
        void Highlight(IDisplayHighlighter displayHighlighter);

        void Unhighlight(IDisplayHighlighter displayHighlighter);

        #endregion
    }
}
