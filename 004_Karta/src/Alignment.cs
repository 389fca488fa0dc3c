/*
 * Three alignment choices, Near, Center and Far, in that order.
 */
namespace Karta
{
    public enum Alignment
    {
        Near,
        Center,
        Far
    }
}
