/*
 * Adds a shortcut that reads the observer's Zoom parameter as a double.
 */
namespace Valtenor.MapProjections
{
  public static class MapObserverExtensions
  {
    public static double GetZoom(this IMapObserver observer)
    {
      return observer.GetParameter<double>(ObserverParameterKeys.Zoom);
    }
  }
}
