using System.Collections.Generic;

namespace Karta.Services.Tiling.MBTiles
{
	public class MBTilesMetadata
	{
		public IEnumerable<KeyValuePair<string, string>> Values
		{
			get
			{
				return values;
			}
		}

		public void AddValue(string name, string value)
		{
			values.Add(new KeyValuePair<string, string>(name, value));
		}

		/// <summary>
		/// Returns the value of the first entry with that name; AddValue keeps duplicates in
		/// insertion order. A missing name yields the default pair, so the result is null.
		/// </summary>
		public string GetValue(string name)
		{
			return values.Find(x => x.Key == name).Value;
		}

		private List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
	}
}
