namespace Valtenor.DemLibrary.Shading
{
	/// <summary>
	/// The light a shading method shades the relief with.
	/// </summary>
	public class ShadingParameters
	{
		private double lightAzimuth = 315;
		private double lightElevation = 45;

		/// <summary>
		/// The direction the light comes from, in degrees clockwise from north; 315 (north-west)
		/// by default.
		/// </summary>
		public double LightAzimuth
		{
			get { return lightAzimuth; }
			set { lightAzimuth = value; }
		}

		/// <summary>
		/// The height of the light above the horizon, in degrees; 45 by default.
		/// </summary>
		public double LightElevation
		{
			get { return lightElevation; }
			set { lightElevation = value; }
		}
	}
}
