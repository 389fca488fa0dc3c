/*
 * KML icon contract that exposes its href string.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry.ExternalFormats.Google
{
	public interface IKmlIcon
	{
		string Href { get; }
	}
}
