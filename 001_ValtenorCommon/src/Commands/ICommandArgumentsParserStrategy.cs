namespace Valtenor.Common.Commands {
    /// <summary>
    /// A way of reading the arguments of a command line, chosen by the command's arguments.
    /// </summary>
    public interface ICommandArgumentsParserStrategy {
        bool IsApplicable(ICommandInfo commandInfo);

        void Parse(CommandArgumentsParser parser, ICommandInfo commandInfo, string commandLine, ICommandArgumentValues argumentValues);
    }
}
