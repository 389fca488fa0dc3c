/*
 * Shrinks an SVG path in place by rewriting its relative line segments. A first pass drops
 * zero-length relative lines and turns purely vertical or horizontal ones into v or h segments. A
 * second pass then merges neighbouring h or v segments that run in the same direction. Other
 * segment types are left unchanged.
 */
#region Using Directives

using System;
using System.Drawing.Drawing2D;
using Valtenor.Geometry;
using Karta.Painting.Svg.SvgDom;
using Karta.Painting.Svg.SvgXml;

#endregion

namespace Karta.Painting.Svg
{
    public static class SvgPathOptimizer
    {
        #region Methods

        /// <summary>
        /// Order matters: the merge pass only looks at h and v segments, which exist only after the
        /// first pass has created them.
        /// </summary>
        public static void OptimizePath(ISvgPathElement path)
        {
            IntroduceHVLines(path);
            RemoveConsecutiveHVLines(path);
        }

        private static void IntroduceHVLines(ISvgPathElement path)
        {
            int i = 0;
            while (i < path.Segments.Count)
            {
                ISvgPathSegment segment = path.Segments[i];
                if (segment.SegmentType == SvgPathSegmentType.LineToRel)
                {
                    ISvgPathLineToRel line = (ISvgPathLineToRel) segment;
                    // Values that MathExt.IsZero accepts count as zero, both here and in the
                    // vertical and horizontal tests below.
                    if (MathExt.IsZero(line.DX) && MathExt.IsZero(line.DY))
                    {
                        path.Segments.RemoveAt(i);
                        // i is not advanced, because the next segment has shifted into slot i.
                        continue;
                    }

                    if (MathExt.IsZero(line.DX))
                    {
                        path.Segments[i] = new SvgPathVLineToRel(line.DY);
                    }
                    else if (MathExt.IsZero(line.DY))
                    {
                        path.Segments[i] = new SvgPathHLineToRel(line.DX);
                    }
                }
                i++;
            }
        }

        private static void RemoveConsecutiveHVLines(ISvgPathElement path)
        {
            int i = 0;
            // Stops one short of the end because each step inspects the following segment.
            while (i < path.Segments.Count - 1)
            {
                ISvgPathSegment segment = path.Segments[i];

                if (segment.SegmentType == SvgPathSegmentType.HLineToRel)
                {
                    ISvgPathSegment nextSegment = path.Segments[i + 1];
                    if (nextSegment.SegmentType == SvgPathSegmentType.HLineToRel)
                    {
                        ISvgPathHLineToRel hline = (ISvgPathHLineToRel) segment;
                        ISvgPathHLineToRel nextHline = (ISvgPathHLineToRel) nextSegment;

                        // Only runs in the same direction merge: h 3 then h -2 goes out 3 and back
                        // 2, which a single h 1 would not draw. Zero-length lines were already
                        // removed by the first pass.
                        if (Math.Sign(hline.DX) == Math.Sign(nextHline.DX))
                        {
                            // The earlier segment is folded into the later one and removed, and i
                            // stays put, so chains collapse step by step: h 1, h 2, h 3 becomes h
                            // 3, h 3 and then h 6.
                            nextHline.DX += hline.DX;
                            path.Segments.RemoveAt(i);
                            continue;
                        }
                    }
                }

                if (segment.SegmentType == SvgPathSegmentType.VLineToRel)
                {
                    ISvgPathSegment nextSegment = path.Segments[i + 1];
                    if (nextSegment.SegmentType == SvgPathSegmentType.VLineToRel)
                    {
                        ISvgPathVLineToRel vline = (ISvgPathVLineToRel) segment;
                        ISvgPathVLineToRel nextVline = (ISvgPathVLineToRel) nextSegment;

                        if (Math.Sign(vline.DY) == Math.Sign(nextVline.DY))
                        {
                            // Same merge for vertical runs; for example v 2 then v 4 becomes v 6.
                            nextVline.DY += vline.DY;
                            path.Segments.RemoveAt(i);
                            continue;
                        }
                    }
                }

                i++;
            }
        }

        #endregion
    }
}
