namespace Valtenor.Common.Commands {
    /// <summary>
    /// Parses the arguments of a command line.
    /// </summary>
    public interface ICommandArgumentsParser {
        ICommandArgumentValues ParseArgs(ICommandInfo commandInfo, string commandLine);

        object ParseArgValue(ICommandArgumentInfo argument, string value);
    }
}
