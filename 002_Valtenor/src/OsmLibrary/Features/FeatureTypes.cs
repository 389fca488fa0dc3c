namespace Valtenor.OsmLibrary.Features
{
    using System;

    /// <summary>
    /// The kinds of elements a feature is made of. The plural and OSM names are aliases.
    /// </summary>
    [Flags]
    public enum FeatureTypes
    {
        /// <summary>
        /// Point elements.
        /// </summary>
        Point = 1,

        /// <summary>
        /// Line elements.
        /// </summary>
        Line = 2,

        /// <summary>
        /// Area (polygon) elements.
        /// </summary>
        Area = 4,

        /// <summary>
        /// The same as <see cref="Point"/>.
        /// </summary>
        Points = Point,

        /// <summary>
        /// The same as <see cref="Point"/> (OSM nodes).
        /// </summary>
        Node = Point,

        /// <summary>
        /// The same as <see cref="Line"/>.
        /// </summary>
        Lines = Line,

        /// <summary>
        /// The same as <see cref="Line"/>.
        /// </summary>
        LineString = Line,

        /// <summary>
        /// The same as <see cref="Line"/> (OSM ways).
        /// </summary>
        Way = Line,

        /// <summary>
        /// All element kinds.
        /// </summary>
        All = Point | Line | Area,
    }
}
