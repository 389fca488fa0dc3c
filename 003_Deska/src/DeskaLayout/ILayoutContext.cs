namespace Deska.DeskaLayout
{
	/// <summary>
	/// Name-keyed values used while laying out.
	/// </summary>
	public interface ILayoutContext
	{
		T Get<T>(string name);

		void Set(string name, object value);
	}
}
