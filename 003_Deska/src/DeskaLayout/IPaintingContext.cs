namespace Deska.DeskaLayout
{
	/// <summary>
	/// Name-keyed values used while painting.
	/// </summary>
	public interface IPaintingContext
	{
		T Get<T>(string name);

		void Set(string name, object value);
	}
}
