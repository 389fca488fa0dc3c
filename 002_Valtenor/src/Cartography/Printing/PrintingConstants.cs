namespace Valtenor.Cartography.Printing
{
	public static class PrintingConstants
	{
		/// <summary>
		/// 100 dpi is the "normal" resolution for raster displays.
		/// </summary>
		public const double NormalDpi = 100;
		/// <summary>
		/// The same 100 dpi in dots per metre: 100 / 0.0254 = 3937.0078740157483.
		/// </summary>
		public const double NormalDotsPerMeter = 3937.0078740157483;
	}
}
