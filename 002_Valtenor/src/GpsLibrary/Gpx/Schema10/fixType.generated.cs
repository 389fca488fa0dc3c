namespace Valtenor.GpsLibrary.Gpx.Schema10
{
	/// <remarks/>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute( "xsd", "2.0.50727.42" )]
	[global::System.SerializableAttribute()]
	[global::System.Xml.Serialization.XmlTypeAttribute( Namespace = "http://www.topografix.com/GPX/1/0" )]
	public enum fixType
	{
		/// <remarks/>
		none,

		/// <remarks/>
		[global::System.Xml.Serialization.XmlEnumAttribute( "2d" )]
		Item2d,

		/// <remarks/>
		[global::System.Xml.Serialization.XmlEnumAttribute( "3d" )]
		Item3d,

		/// <remarks/>
		dgps,

		/// <remarks/>
		pps,
	}
}
