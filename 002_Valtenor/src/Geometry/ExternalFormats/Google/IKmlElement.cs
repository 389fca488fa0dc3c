/*
 * KML element contract with a list of KML objects and a method that adds one.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.ExternalFormats.Google
{
	public interface IKmlElement
	{
		IList<IKmlObject> Objects { get; }
		void AddObject( IKmlObject obj );
	}
}
