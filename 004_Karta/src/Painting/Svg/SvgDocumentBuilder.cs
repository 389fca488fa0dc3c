/*
 * Holds per-document state for SVG generation and offers static helpers that turn coordinate lists
 * into path geometry. One instance collects definitions into a defs element and hands out numbered
 * symbol ids and unique element ids. FinalizeDefs must run after all defs are added so that they
 * are placed first in the document root. The coordinate helpers write the first point as an
 * absolute move and the rest as relative lines, then pass the path through SvgPathOptimizer. The
 * path-data variants serialize the result with a fixed number of decimals.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using Valtenor.Geometry;
using Karta.Painting.Svg.SvgDom;
using Karta.Painting.Svg.SvgXml;

#endregion

namespace Karta.Painting.Svg
{
    public class SvgDocumentBuilder
    {
        #region Constructors

        public SvgDocumentBuilder(SvgGeneratorSettings settings, Bounds2 viewBounds)
        {
            this.settings = settings;
            this.viewBounds = viewBounds;
            this.symbolIdCounter = 1;
            this.usedElementIds.Clear();
            this.svgDefs = new SvgDefsElement();
            this.decimalValueFormat = "0." + new String('#', settings.RoundToDecimals);
        }

        #endregion

        #region Properties

        public string DecimalValueFormat
        {
            get { return decimalValueFormat; }
        }

        public Bounds2 ViewBounds
        {
            get
            {
                return this.viewBounds;
            }
        }

        public SvgDefsElement SvgDefs
        {
            get
            {
                return this.svgDefs;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Expects coords as flat x,y pairs. Deltas are taken between unscaled coordinates and then
        /// scaled; for example coords 10,20,13,20 at scale 2 give M 20 40 then l 6 0, which the
        /// optimizer turns into h 6.
        /// </summary>
        public static void AddCoordsToSvgPath(ISvgPathElement svgPath, IList<float> coords, float renderingScale,
            bool closePath)
        {
            float previousX = 0, previousY = 0;

            for (int i = 0; i < coords.Count; i += 2)
            {
                if (i == 0)
                {
                    svgPath.MoveToAbs(coords[i] * renderingScale, coords[i + 1] * renderingScale);
                }
                else
                {
                    svgPath.LineToRel(
                        (coords[i] - previousX) * renderingScale,
                        (coords[i + 1] - previousY) * renderingScale);
                }

                // The previous point is kept unscaled so that the next delta is computed in source
                // units.
                previousX = coords[i];
                previousY = coords[i + 1];
            }

            if (closePath)
            {
                svgPath.ClosePath();
            }

            SvgPathOptimizer.OptimizePath(svgPath);
        }


        public static void AddCoordsToSvgPath(ISvgPathElement svgPath, IPointF2List points, float renderingScale,
            bool closePath, bool reversePoints)
        {
            float previousX = 0, previousY = 0;

            // Reversal copies the points into a new array, writing point i at slot count - i - 1;
            // with three points, the first lands in slot 2. The caller's list is not modified.
            if (reversePoints)
            {
                PointF2Array reversed = new PointF2Array(points.PointsCount);
                points.ForEachPoint(delegate(
                    int i, float x, float y)
                    {
                        reversed.SetPoint(points.PointsCount - i - 1, x, y);
                    }
                );
                points = reversed;
            }


            points.ForEachPoint(delegate(
                int i, float x, float y)
                {
                    if (i == 0)
                    {
                        svgPath.MoveToAbs(x * renderingScale, y * renderingScale);
                    }
                    else
                    {
                        svgPath.LineToRel((x - previousX) * renderingScale, (y - previousY) * renderingScale);
                    }

                    previousX = x;
                    previousY = y;
                }
            );

            if (closePath)
            {
                svgPath.ClosePath();
            }

            SvgPathOptimizer.OptimizePath(svgPath);
        }

        /// <summary>
        /// The element's id is recorded so that HasSymbol reports it as already defined.
        /// </summary>
        public void AddDef(ISvgElement element)
        {
            this.svgDefs.AddChildElement(element);
            this.usedSymbolIds.Add(element.Id);
        }

        public static SvgSymbolElement CreateNewSymbolElement(string symbolId)
        {
            return new SvgSymbolElement
            {
                Id = symbolId,
            };
        }

        public static SvgUseElement CreateUseElement(string referenceId)
        {
            return new SvgUseElement() { Href = "#" + referenceId };
        }

        /// <summary>
        /// Inserting at index 0 puts the defs ahead of all other content of the root. An empty defs
        /// element is not added.
        /// </summary>
        public void FinalizeDefs(ISvgDocument doc)
        {
            if ((this.svgDefs != null) && (this.svgDefs.Children.Count > 0))
            {
                doc.RootElement.InsertChildElement(0, this.svgDefs);
            }
        }

        /// <summary>
        /// Builds a throwaway path element only to produce path data text rounded to
        /// roundToDecimals.
        /// </summary>
        public static string FromCoordsToSvgPathData(IList<float> coords, float renderingScale, int roundToDecimals,
            bool closePath)
        {
            ISvgPathElement path = new SvgPathElement();
            AddCoordsToSvgPath(path, coords, renderingScale, closePath);
            SvgPathDataBuilder pathDataBuilder = new SvgPathDataBuilder();
            return pathDataBuilder.Build(path, roundToDecimals);
        }

        public static string FromPointsToSvgPathData(
            IPointF2List points,
            float renderingScale,
            int roundToDecimals,
            bool closePath)
        {
            ISvgPathElement path = new SvgPathElement();
            AddCoordsToSvgPath(path, points, renderingScale, closePath, false);
            SvgPathDataBuilder pathDataBuilder = new SvgPathDataBuilder();
            return pathDataBuilder.Build(path, roundToDecimals);
        }

        /// <summary>
        /// The counter belongs to this builder and starts at 1; for example "line" gives
        /// "symbol_line_1", then "symbol_line_2".
        /// </summary>
        public string GetNewSymbolId(string symbolType)
        {
            return string.Format(CultureInfo.InvariantCulture, "symbol_{0}_{1}", symbolType, this.symbolIdCounter++);
        }

        private static Regex invalidXmlCharsRegex = new Regex("[^a-zA-Z0-9_]", RegexOptions.Compiled);

        /// <summary>
        /// Spaces and opening parentheses become underscores, and any other character outside
        /// letters, digits and underscore is dropped, so "Road (main)" becomes "Road__main". If
        /// that id is taken, "1" is appended until it is free ("Road__main1", "Road__main11"), and
        /// the result is then reserved.
        /// </summary>
        public string GetUniqueId(string name)
        {
            string result = name.Replace(' ', '_').Replace('(', '_');

            result = invalidXmlCharsRegex.Replace(result, String.Empty);
            while (usedElementIds.Contains(result))
            {
                result += "1";
            }
            this.usedElementIds.Add(result);
            return result;
        }

        public bool HasSymbol(string symbolId)
        {
            return this.usedSymbolIds.Contains(symbolId);
        }

        /// <summary>
        /// Math.Round without a mode rounds midpoints to the even neighbour.
        /// </summary>
        public double RoundDouble(double value)
        {
            return Math.Round(value, this.settings.RoundToDecimals);
        }

        /// <summary>
        /// The alpha byte does not appear in the returned string, which is why callers write
        /// opacity separately.
        /// </summary>
        public static String ToHtmlColor(int color)
        {
            return ColorTranslator.ToHtml(Color.FromArgb(color));
        }

        #endregion

        #region Data

        /// <summary>
        /// usedElementIds is filled only by GetUniqueId, and usedSymbolIds only by AddDef.
        /// </summary>
        private HashSet<String> usedElementIds = new HashSet<String>();
        private HashSet<String> usedSymbolIds = new HashSet<String>();
        private String decimalValueFormat;
        private readonly SvgGeneratorSettings settings;
        private SvgDefsElement svgDefs;
        private int symbolIdCounter = 1;
        private Bounds2 viewBounds;

        #endregion
    }
}
