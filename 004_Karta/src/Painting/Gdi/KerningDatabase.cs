/*
 * Hands out one kerning info object per typeface family and style. It creates the object on first
 * request under a lock, so concurrent callers share the same instance.
 */
using System.Collections.Generic;
using System.Drawing;

using Wintellect.PowerCollections;

namespace Karta.Painting.Gdi {
	public class KerningDatabase : IKerningDatabase {
		public ITypefaceKerningInfo GetTypefaceKerningInfo(string typefaceFamily, FontStyle typefaceStyle) {
			var key = new Pair<string, FontStyle>(typefaceFamily, typefaceStyle);
			lock (this) {
				if (!infoMap.ContainsKey(key)) {
					var kerningInfo = new TypefaceKerningInfo(typefaceFamily, typefaceStyle);
					infoMap[key] = kerningInfo;
				}
				return infoMap[key];
			}
		}

		private Dictionary<Pair<string, FontStyle>, ITypefaceKerningInfo> infoMap = new Dictionary<Pair<string, FontStyle>, ITypefaceKerningInfo>();
	}
}
