namespace Valtenor.DemLibrary.Shading
{
	/// <summary>
	/// A method that gives relief pixels their colour; the common base of the hillshading and the
	/// elevation colouring methods.
	/// </summary>
	public interface IReliefPixelShader
	{
	}
}
