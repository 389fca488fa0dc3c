namespace Valtenor.MapProjections
{
  /// <summary>
  /// Observer parameter keys in geographic terms, as the web map providers set them: the same
  /// keys as <see cref="ObserverParameterKeys"/> (longitude is X, latitude is Y).
  /// </summary>
  public static class MapObserverParameter
  {
    public const int CenterLongitude = ObserverParameterKeys.CenterX;
    public const int CenterLatitude = ObserverParameterKeys.CenterY;
    public const int Zoom = ObserverParameterKeys.Zoom;
  }
}
