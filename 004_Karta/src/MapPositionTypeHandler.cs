/*
 * Converts MapPosition values to and from text made of three invariant-culture numbers joined by
 * '|' in X, Y, Zoom order. For example, X=1.5, Y=2, Zoom=10 becomes "1.5|2|10".
 */
using System;
using System.Globalization;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props;
using Valtenor.Common.Props.PropertyTypes;

namespace Karta
{
/// <summary>
/// A type handler for values of type <see cref="MapPosition"/>.
/// </summary>
[StorePropertyType]
public class MapPositionTypeHandler : TypeHandlerBase
 {
public override Type NativeValueType
 {
get { return null; }
}

public override object ParseValue( string name, string value, ParsingContext parsingContext )
 {
// Parsing needs at least three parts. Fewer parts throw IndexOutOfRangeException, extra parts are
// ignored, and a non-numeric part makes double.Parse throw.
string[] values = value.Split( '|' );

return new MapPosition
 {
X = double.Parse( values[ 0 ], CultureInfo.InvariantCulture ),
Y = double.Parse( values[ 1 ], CultureInfo.InvariantCulture ),
Zoom = double.Parse( values[ 2 ], CultureInfo.InvariantCulture )
};
}

public override string ValueToString(object value)
 {
MapPosition point = (MapPosition)value;
return string.Format( CultureInfo.InvariantCulture, "{0}|{1}|{2}", point.X, point.Y, point.Zoom );
}

public override bool IsNativeValueType( Type type )
 {
return type == typeof( MapPosition );
}
}

}
