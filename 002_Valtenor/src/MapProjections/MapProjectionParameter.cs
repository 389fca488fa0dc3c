/*
 * Holds one named projection parameter with an abbreviation, a type and a boxed value, and renders
 * the value as text. Scalar and Angle values must be boxed doubles and String values must be
 * strings, or the casts fail. Any other parameter type throws NotSupportedException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;


namespace Valtenor.MapProjections
{
  public class MapProjectionParameter
  {
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
    public MapProjectionParameter(String parameterName, String parameterAbbreviation, MapProjectionParameterType parameterType, Object parameterValue)
    {
      this.parameterName = parameterName;
      this.parameterAbbreviation = parameterAbbreviation;
      this.parameterType = parameterType;
      this.parameterValue = parameterValue;
    }

    public String ParameterName
    {
      get { return this.parameterName; }
    }
    public String ParameterAbbreviation
    {
      get { return this.parameterAbbreviation; }
    }
    [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
    public String ExactValueAsString
    {
      get
      {
        switch (this.parameterType)
        {
          case MapProjectionParameterType.Scalar:
          case MapProjectionParameterType.Angle:
            // Invariant culture keeps the decimal separator independent of the current locale.
            return ((Double)this.parameterValue).ToString(CultureInfo.InvariantCulture);
          case MapProjectionParameterType.String:
            return (String)this.parameterValue;
        }

        // Reached for any parameter type other than the three handled above.
        throw new NotSupportedException();
      }
    }
    [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
    public String DisplayValueAsString
    {
      get
      {
        switch (this.parameterType)
        {
          case MapProjectionParameterType.Scalar:
          case MapProjectionParameterType.Angle:
            // Rounded to four decimals for display, so 12.345678 becomes "12.3457".
            return Math.Round((Double)this.parameterValue, 4).ToString(CultureInfo.InvariantCulture);
          case MapProjectionParameterType.String:
            return (String)this.parameterValue;
        }

        throw new NotSupportedException();
      }
    }

    private String parameterName;
    private String parameterAbbreviation;
    private readonly MapProjectionParameterType parameterType;
    private readonly Object parameterValue;
  }
}
