/*
 * Factory that creates text formatters.
 */
using Valtenor.Common.Misc;

namespace Karta.Painting
{
    public interface ITextFormatterFactory : IFactory
    {
        ITextFormatter CreateTextFormatter();
    }
}
