/*
 * Top-level form that is itself a panel, exposing its native form object and a maximize call.
 */
namespace Deska.Texo
{
    public interface ITexoForm : ITexoPanel
    {
        object NativeForm { get; }

        void Maximize();
    }
}
