namespace Valtenor.MapProjections
{
  /// <summary>
  /// Kind of value a <see cref="MapProjectionParameter"/> holds.
  /// </summary>
  public enum MapProjectionParameterType
  {
    Angle,
    Scalar,
    String,
    Level,
  }
}
