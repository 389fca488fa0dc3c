namespace Valtenor.Geometry.ExternalFormats.Google
{
	/// <summary>
	/// A KML icon: the reference (file name or URL) of an image.
	/// </summary>
	public class KmlIcon : IKmlIcon
	{
		public string Href { get; set; }
	}
}
