using System;
using System.Collections.Generic;
using System.Globalization;
using Valtenor.Geometry;

namespace Valtenor.MapProjections
{
  /// <summary>
  /// Keeps the observer parameters in a dictionary. Setting values does not notify anyone;
  /// ApplyChanges and CopyParametersFrom raise ObserverChanged.
  /// </summary>
  public class MapObserver : IMapObserver
  {
    public event EventHandler ObserverChanged;

    /// <summary>
    /// A value stored as another numeric type is converted to T, so a zoom stored as an int can
    /// be read as a double.
    /// </summary>
    public T GetParameter<T>(int key)
    {
      object value;
      if (!this.parameters.TryGetValue(key, out value))
        throw new KeyNotFoundException(String.Format(CultureInfo.InvariantCulture, "Observer parameter {0} is not set.", key));
      if (value is T || !(value is IConvertible))
        return (T)value;
      return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }

    public bool HasParameter(int key)
    {
      return this.parameters.ContainsKey(key);
    }

    public void SetParameter(int key, object value)
    {
      this.parameters[key] = value;
    }

    public void IncreaseParameter(int key, double delta, double min, double max)
    {
      this.parameters[key] = MathExt.MinMax(this.GetParameter<double>(key) + delta, min, max);
    }

    public void MultiplyParameter(int key, double factor, double min, double max)
    {
      this.parameters[key] = MathExt.MinMax(this.GetParameter<double>(key) * factor, min, max);
    }

    public void CopyParametersFrom(IMapObserver observer)
    {
      MapObserver other = observer as MapObserver;
      if (other == null)
        throw new ArgumentException("Parameters can only be copied from a MapObserver.", "observer");
      if (!ReferenceEquals(other, this))
      {
        this.parameters.Clear();
        foreach (KeyValuePair<int, object> parameter in other.parameters)
          this.parameters.Add(parameter.Key, parameter.Value);
      }
      this.ApplyChanges();
    }

    public void ApplyChanges()
    {
      EventHandler handler = this.ObserverChanged;
      if (handler != null) handler(this, EventArgs.Empty);
    }

    private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
  }
}
