using Valtenor.Common.Commands;

namespace Karta.Scripting.Parameters
{
	/// <summary>
	/// The scripting parameter holding the index of the map source (layer) that scripted commands
	/// work on; its own interface lets it be registered and fetched apart from the other
	/// scripting parameters.
	/// </summary>
	public interface IMapDataLayerRegistryParameter : IScriptingParameter
	{
	}
}
