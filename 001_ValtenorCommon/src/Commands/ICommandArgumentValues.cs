namespace Valtenor.Common.Commands {
    /// <summary>
    /// Argument values of a parsed command line, by argument name (case-insensitive).
    /// </summary>
    public interface ICommandArgumentValues {
        object GetArgumentValue(string argumentName);

        bool HasArgumentValue(string argumentName);

        void SetArgumentValue(string argumentName, object argumentValue);
    }
}
