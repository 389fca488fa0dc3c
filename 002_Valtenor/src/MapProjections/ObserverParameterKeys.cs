namespace Valtenor.MapProjections
{
  /// <summary>
  /// Keys of the common observer parameters. The values match the keys the Web Mercator
  /// projection uses for longitude, latitude and zoom.
  /// </summary>
  public static class ObserverParameterKeys
  {
    public const int CenterX = 0;
    public const int CenterY = 1;
    public const int Zoom = 2;
  }
}
