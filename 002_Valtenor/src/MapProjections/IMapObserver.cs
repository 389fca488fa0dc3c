using System;

namespace Valtenor.MapProjections
{
  /// <summary>
  /// The observer's parameters (centre, zoom …) keyed by int (see <see cref="ObserverParameterKeys"/>).
  /// Changes are collected and announced through ObserverChanged by ApplyChanges.
  /// </summary>
  public interface IMapObserver
  {
    event EventHandler ObserverChanged;

    /// <exception cref="System.Collections.Generic.KeyNotFoundException">The parameter is not set.</exception>
    T GetParameter<T>(int key);
    bool HasParameter(int key);
    void SetParameter(int key, object value);
    /// <summary>
    /// Adds delta to the value and keeps the result within min and max.
    /// </summary>
    void IncreaseParameter(int key, double delta, double min, double max);
    /// <summary>
    /// Multiplies the value by factor and keeps the result within min and max.
    /// </summary>
    void MultiplyParameter(int key, double factor, double min, double max);
    /// <summary>
    /// Takes over all parameters of the other observer and announces the change.
    /// </summary>
    void CopyParametersFrom(IMapObserver observer);
    void ApplyChanges();
  }
}
