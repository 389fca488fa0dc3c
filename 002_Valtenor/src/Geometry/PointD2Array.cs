/*
 * Stores a 2D double polyline in one interleaved array, with point i at coords[2i] and
 * coords[2i+1], where index << 1 computes 2i. The live point count is kept apart from the array,
 * so the array may hold more slots than pointsCount covers; iteration, ToCoordsArray,
 * ToPointD2Array and CloneDeep read only the first pointsCount points. Most constructors copy
 * their input, but the params constructor adopts the caller's array as storage, and SetPoint
 * writes into that storage in place.
 */
namespace Valtenor.Geometry {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using QuikGraph;
    using Valtenor.Common;

    public class PointD2Array : IPointD2List, IDeepCloneable {
        private double[] coords;
        private int pointsCount;

        [ SuppressMessage( "Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "pointsCount*2" ) ]
        public PointD2Array( int pointsCount ) {
            this.pointsCount = pointsCount;
            this.coords = new double[ pointsCount * 2 ];
        }

        public PointD2Array( IPointD2List points ) {
            this.pointsCount = points.PointsCount;
            this.coords = new double[ pointsCount * 2 ];
            points.ForEachPoint( ( i, x, y ) => {
                int ii = i << 1;
                coords[ ii ] = x;
                coords[ ii + 1 ] = y;
            } );
        }

        /// <summary>
        /// Keeps the given array itself, so later SetPoint calls change the caller's array too; an
        /// odd length drops the last value, since 5 values give pointsCount 2.
        /// </summary>
        public PointD2Array( params double[] coords ) {
            this.pointsCount = coords.Length / 2;
            this.coords = coords;
        }

        public PointD2Array( IPointD2 point ) {
            pointsCount = 1;
            coords = new double[ 2 ];
            coords[ 0 ] = point.X;
            coords[ 1 ] = point.Y;
        }

        public PointD2Array( IList<IPointD2> points ) {
            pointsCount = points.Count;
            coords = new double[ pointsCount * 2 ];
            for( int i = 0; i < pointsCount; i++ ) {
                coords[ i * 2 ] = points[ i ].X;
                coords[ i * 2 + 1 ] = points[ i ].Y;
            }
        }

        #region Implementation of IPointD2List

        /// <summary>
        /// The setter changes only the count, not the array; a smaller count hides the trailing
        /// points from ForEachPoint, ToCoordsArray, ToPointD2Array, IsClosed and CloneDeep.
        /// </summary>
        public int PointsCount {
            get { return pointsCount; }
            set { pointsCount = value; }
        }

        /// <summary>
        /// Compares the first and last points with MathExt.AlmostEquals on each axis; an empty list
        /// is not closed, and a single point is closed because index 0 is also the last index.
        /// </summary>
        public bool IsClosed {
            get { return pointsCount > 0 && MathExt.AlmostEquals( GetX( 0 ), GetX( pointsCount - 1 ) ) && MathExt.AlmostEquals( GetY( 0 ), GetY( pointsCount - 1 ) ); }
        }

        public void GetPoint( int point, out double x, out double y ) {
            int i = point << 1;
            x = coords[ i ];
            y = coords[ i + 1 ];
        }

        public IPointD2 GetPointD2( int point ) {
            int i = point << 1;
            return new PointD2( coords[ i ], coords[ i + 1 ] );
        }

        [ SuppressMessage( "Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "point*2" ) ]
        public double GetX( int point ) {
            return coords[ point << 1 ];
        }

        [ SuppressMessage( "Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "point*2" ) ]
        public double GetY( int point ) {
            return coords[ ( point << 1 ) + 1 ];
        }

        /// <summary>
        /// Returns the internal array itself when it holds exactly pointsCount points, so the
        /// caller then shares storage; otherwise returns a trimmed copy of the first 2 *
        /// pointsCount values.
        /// </summary>
        public double[] ToCoordsArray() {
            int realCoordsCount = pointsCount << 1;
            if( coords.Length == realCoordsCount ) {
                return coords;
            }
            else {
                double[] result = new double[ realCoordsCount ];
                Array.Copy( coords, result, realCoordsCount );
                return result;
            }
        }

        public IList<IPointD2> ToPointD2Array() {
            IPointD2[] points = new IPointD2[ pointsCount ];
            ForEachPoint( ( i, x, y ) => {
                points[ i ] = new PointD2( x, y );
            } );
            return points;
        }

        /// <summary>
        /// The pointsCount parameter shadows the field, so the loop copies the requested number of
        /// points starting at startingPointIndex, not the whole list.
        /// </summary>
        public IPointD2List Extract( int startingPointIndex, int pointsCount ) {
            PointD2Array points = new PointD2Array( pointsCount );
            for( int i = 0; i < pointsCount; i++ ) {
                double x;
                double y;
                GetPoint( startingPointIndex + i, out x, out y );
                points.SetPoint( i, x, y );
            }
            return points;
        }

        public void ForEachPoint( Action<int, double, double> action ) {
            int realCoordsCount = pointsCount << 1;
            int ci = 0;
            for( int pi = 0; ci < realCoordsCount; pi++, ci += 2 ) {
                action( pi, coords[ ci ], coords[ ci + 1 ] );
            }
        }

        /// <summary>
        /// The callback index counts from 0 within the range, so startIndex 3 with length 2 passes
        /// (0, x3, y3) and then (1, x4, y4).
        /// </summary>
        public void ForEachPoint( Action<int, double, double> action, int startIndex, int length ) {
            int realCoordsCount = ( startIndex + length ) << 1;
            int ci = startIndex << 1;
            int pi = 0;
            for( ; ci < realCoordsCount; pi++, ci += 2 ) {
                action( pi, coords[ ci ], coords[ ci + 1 ] );
            }
        }

        public void ForEachPoint( Action<double, double> action ) {
            int realCoordsCount = pointsCount << 1;
            for( int ci = 0; ci < realCoordsCount; ci += 2 ) {
                action( coords[ ci ], coords[ ci + 1 ] );
            }
        }

        #endregion

        public void SetPoint( int index, double x, double y ) {
            int i = index << 1;
            coords[ i ] = x;
            coords[ i + 1 ] = y;
        }

        public void SetPoint( int index, IPointD2 point ) {
            int i = index << 1;
            coords[ i ] = point.X;
            coords[ i + 1 ] = point.Y;
        }

        #region Implementation of IDeepCloneable
        /// <summary>
        /// The clone's array is sized to the live count, so spare slots past pointsCount are not
        /// carried over.
        /// </summary>
        public object CloneDeep() {
            PointD2Array clone = new PointD2Array( pointsCount );
            clone.pointsCount = this.pointsCount;
            Array.Copy( coords, clone.coords, pointsCount << 1 );
            return clone;
        }
        #endregion
    }
}
