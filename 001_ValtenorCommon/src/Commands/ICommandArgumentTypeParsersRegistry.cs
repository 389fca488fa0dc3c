namespace Valtenor.Common.Commands {
    /// <summary>
    /// Keeps the parsers of argument types.
    /// </summary>
    public interface ICommandArgumentTypeParsersRegistry {
        void RegisterTypeParser<T>(ICommandArgumentTypeParser typeParser);
    }
}
