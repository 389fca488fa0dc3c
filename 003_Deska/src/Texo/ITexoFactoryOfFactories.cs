/*
 * Top-level factory that hands out the ITexoFactory and builds an ITexoLayout bound to a given
 * parent panel.
 */
namespace Deska.Texo
{
	using System.Diagnostics.CodeAnalysis;
	using Valtenor.Common.Misc;

	public interface ITexoFactoryOfFactories : IFactory
    {
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        ITexoFactory GetFactory();

        ITexoLayout GetTexoLayout(ITexoPanel parentPanel);
    }
}
