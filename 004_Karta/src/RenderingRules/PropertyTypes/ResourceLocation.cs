/*
 * Holds a resource location string that can be parsed from text, serialized back to text and
 * compared by value.
 */
using System;
using Valtenor.Common.Props;
using Valtenor.Common.Parsing;

namespace Karta.RenderingRules.PropertyTypes
{
	public class ResourceLocation : ISelfDescribingType
	{
		/// <summary>
		/// A shared instance whose location is null.
		/// </summary>
		private static readonly ResourceLocation empty = new ResourceLocation();
		private string location;

		public ResourceLocation(string location)
		{
			this.location = location;
		}

		public ResourceLocation()
		{
		}

		public string Location
		{
			get { return location; }
		}

		#region ISelfDescribingType Members

		public string TypeHumanName
		{
			get { return "resoure location"; }
		}

		#endregion

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// A non-ResourceLocation argument is never equal.
			ResourceLocation other = obj as ResourceLocation;
			if (other == null)
			{
				return false;
			}
			// Two instances are equal when their location strings match exactly, case included, or
			// when both are null.
			return object.Equals(location, other.location);
		}

		public bool Equals(ResourceLocation other)
		{
			return object.Equals(location, other.location);
		}

		public override int GetHashCode()
		{
			// A null location maps to 0, which agrees with Equals treating two null locations as
			// equal.
			return location != null ? location.GetHashCode() : 0;
		}

		#region ISelfDescribingType Members

		/// <summary>
		/// Parses with a fresh ParsingContext, which this class does not read.
		/// </summary>
		public void Parse(string value)
		{
			Parse(value, new ParsingContext());
		}

		public void Parse(string value, ParsingContext parsingContext)
		{
			// Blank input clears the location to null instead of storing spaces; any other input
			// is stored trimmed, so " a.png " becomes "a.png".
			if (value == null || string.IsNullOrEmpty(value.Trim()))
			{
				location = null;
				return;
			}
			location = value.Trim();
		}

		public string SerializeToString()
		{
			// Returns null when no location is set.
			return location;
		}

		public static ResourceLocation Empty
		{
			get { return empty; }
		}

		#endregion
	}
}
