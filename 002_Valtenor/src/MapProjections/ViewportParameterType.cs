namespace Valtenor.MapProjections
{
  /// <summary>
  /// Observer parameter keys for projections that work directly in view coordinates: the zoom
  /// shares its key with <see cref="ObserverParameterKeys.Zoom"/>.
  /// </summary>
  public static class ViewportParameterType
  {
    public const int Zoom = ObserverParameterKeys.Zoom;
    public const int ScreenX = 3;
    public const int ScreenY = 4;
  }
}
