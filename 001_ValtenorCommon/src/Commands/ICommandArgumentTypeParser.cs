namespace Valtenor.Common.Commands {
    /// <summary>
    /// Parses the text of an argument value into the argument's type.
    /// </summary>
    public interface ICommandArgumentTypeParser {
        object ParseValue(ICommandArgumentInfo argumentInfo, string value);
    }
}
