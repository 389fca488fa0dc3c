using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Valtenor.Common.Commands;
using Valtenor.Common.Tasks;
using Valtenor.SpatialReferencing;
using Deska.Scripting;
using Karta.ChestInfrastructure;
using Karta.Scripting.Parameters;
using log4net;
using TreasureChest;

namespace Karta.Host
{
    /// <summary>
    /// Runs typed command lines, command objects and scripts. A command line starts with the alias
    /// of a user command (a class marked with <see cref="UserCommandAttribute"/> in one of the
    /// program's parts); the rest of the line holds its arguments, and arguments not given are
    /// taken from the scripting parameters. The command itself is fetched from the chest, so its
    /// constructor gets its services. Every command runs in its own
    /// <see cref="TaskExecutionContext"/>, whose messages go to the log.
    /// </summary>
    public class ScriptExecutor : IScriptExecutor
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IChest chest;
        private readonly ICommandArgumentsParser argumentsParser;
        private readonly Dictionary<string, KeyValuePair<Type, CommandInfo>> commands =
            new Dictionary<string, KeyValuePair<Type, CommandInfo>>(StringComparer.OrdinalIgnoreCase);

        public ScriptExecutor(
            IChest chest,
            FileSetScriptingParameter fileSetParameter,
            GeometryBoundsScriptingParameter geometryBoundsParameter,
            MousePositionScriptingParameter mousePositionParameter,
            PrintingBoundsScriptingParameter printingBoundsParameter)
        {
            this.chest = chest;
            var parameters = new IScriptingParameter[]
                                 {
                                     fileSetParameter, geometryBoundsParameter, mousePositionParameter, printingBoundsParameter
                                 };
            argumentsParser = new CommandArgumentsParser(new CommandArgumentTypeParsersRegistry(), new ScriptingParametersRegistry(parameters));

            // The four parts of the program: Valtenor.Common, Valtenor, Deska and Karta.
            var assemblies = new HashSet<Assembly>
                                 {
                                     typeof(ICommand).Assembly,
                                     typeof(SrsGate).Assembly,
                                     typeof(IScriptExecutor).Assembly,
                                     typeof(KartaCoreExtension).Assembly
                                 };
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsAbstract || !typeof(IUserCommand).IsAssignableFrom(type)
                        || type.GetCustomAttributes(typeof(UserCommandAttribute), false).Length == 0)
                    {
                        continue;
                    }
                    var info = new CommandInfo(type);
                    foreach (string alias in info.Aliases)
                    {
                        commands.Add(alias, new KeyValuePair<Type, CommandInfo>(type, info));
                    }
                }
            }
        }

        /// <summary>
        /// Parses the line and runs the command it names.
        /// </summary>
        /// <exception cref="CommandParsingException">The command is unknown or its arguments are
        /// wrong.</exception>
        public void ExecuteCommand(string commandText, CommandExecutionFlags flags)
        {
            string line = commandText.Trim();
            int aliasEnd = 0;
            while (aliasEnd < line.Length && !char.IsWhiteSpace(line[aliasEnd]))
            {
                aliasEnd++;
            }
            string alias = line.Substring(0, aliasEnd);

            KeyValuePair<Type, CommandInfo> command;
            if (!commands.TryGetValue(alias, out command))
            {
                throw new CommandParsingException(string.Format(CultureInfo.InvariantCulture, "Unknown command '{0}'", alias));
            }

            if ((flags & CommandExecutionFlags.Silent) == 0)
            {
                log.InfoFormat(CultureInfo.InvariantCulture, "> {0}", line);
            }

            ICommandArgumentValues values = argumentsParser.ParseArgs(command.Value, line.Substring(aliasEnd));
            using (Lease<object> lease = chest.Fetch(command.Key))
            {
                var userCommand = (IUserCommand)lease.Instance;
                command.Value.AssignArgumentValuesToCommand(userCommand, values);
                ExecuteCommand(userCommand);
            }
        }

        public void ExecuteCommand(ICommand command)
        {
            var context = new TaskExecutionContext(TaskReportVerbosityLevel.Normal);
            command.Execute(context);
        }

        /// <summary>
        /// Runs the script's lines in order; blank lines are skipped. The first failing line
        /// stops the script.
        /// </summary>
        public void ExecuteScript(IScript script)
        {
            foreach (string line in script.EnumerateLines())
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                ExecuteCommand(line, CommandExecutionFlags.None);
            }
        }
    }
}
