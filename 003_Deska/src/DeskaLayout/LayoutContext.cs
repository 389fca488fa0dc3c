/*
 * Named value store: Set adds or overwrites a value by name, and Get casts it to T, throwing for
 * an unknown name or a wrong type.
 */
namespace Deska.DeskaLayout
{
	using System.Collections.Generic;

	public class LayoutContext: ILayoutContext
	{
		private Dictionary<string, object> contextValues = new Dictionary<string, object>();

		public T Get<T>(string name)
		{
			return (T)contextValues[name];
		}

		public void Set(string name, object value)
		{
			contextValues[name] = value;
		}
	}
}
