/*
 * Contract for a stepped, layered space of geometry elements. Points, lines, polylines, rays,
 * labels and comments are added and returned as elements, while layer, next name and relations are
 * set through methods that return the space, so these calls chain. Elements, layers and relations
 * are enumerated, or elements are looked up by predicate, name or point, and the space can move to
 * a given step or the next one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.Visualization
{
	[SuppressMessage( "Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix" )]
	public interface IGeometrySpace
	{
		bool IsEmpty { get; }

		CommentElement AddComment( string comment );
		CommentElement AddComment( string commentFormat, params object[] args );
		LabelElement AddLabel( string label, IPointF2 location );
		IGeometrySpace AddLayer( string layerName, GeometryStyle style );
		PolylineElement AddLine( IPointF2 point1, IPointF2 point2 );
		PointElement AddPoint( IPointF2 point, float size );
		PolylineElement AddPolyline( IEnumerable<IPointF2> points );
		RayElement AddRay( Ray ray, float length );
		IGeometrySpace AddRelation( string relationshipName, string source, string target );
		IEnumerable<IGeometryElement> EnumerateElements();
		IEnumerable<IGeometryElement> EnumerateElements( Predicate<IGeometryElement> predicate );
		IEnumerable<KeyValuePair<string, GeometryStyle>> EnumerateLayers();
		IEnumerable<GeometrySpaceRelationship> EnumerateRelations();
		IGeometryElement FindElement( Predicate<IGeometryElement> predicate );
		PointElement FindPoint( IPointF2 point );
		IGeometryElement GetElement( string elementName );
		GeometryStyle GetStyle( string layerName );
		IGeometrySpace IncrementStep();
		void Initialize();
		/// <summary>
		/// CA1716 is suppressed because the parameter name Step matches a keyword in some .NET
		/// languages.
		/// </summary>
		[SuppressMessage( "Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Step" )]
		void MoveToStep( int step );
		IGeometrySpace RelateTo( string elementName, string relationshipName );
		IGeometrySpace SetLayer( string layerName );
		IGeometrySpace SetNextName( string name );
		IGeometrySpace SetNextName( string format, params object[] args );
	}
}
