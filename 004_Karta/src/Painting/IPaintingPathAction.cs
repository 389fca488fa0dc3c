namespace Karta.Painting
{
    /// <summary>
    /// One step of a painting path, such as an outer or an inner polygon ring; painters tell the
    /// steps apart by their classes.
    /// </summary>
    public interface IPaintingPathAction
    {
    }
}
