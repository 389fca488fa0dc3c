namespace Deska.Mvp
{
    /// <summary>
    /// Marker of every presenter.
    /// </summary>
    public interface IPresenter
    {
    }
}
