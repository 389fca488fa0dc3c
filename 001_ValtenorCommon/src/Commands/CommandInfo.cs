/*
 * Describes a user command and its arguments. It is built either by reflection from the command
 * type's attributes or by hand through the parameterless constructor and AddArgumentInfo. Each
 * public instance property that can be both read and written and carries
 * UserCommandArgumentAttribute becomes one argument. After parsing, AssignArgumentValuesToCommand
 * walks the same properties again to copy parsed values onto a command instance, so its naming
 * rules must stay in step with those in GetCommandInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

namespace Valtenor.Common.Commands {
    public class CommandInfo : ICommandInfo {
        private Dictionary<string, ICommandArgumentInfo> arguments = new Dictionary<string, ICommandArgumentInfo>();

        public CommandInfo() {
        }

        /// <summary>
        /// The type must carry UserCommandAttribute; without it the attribute lookup indexes into
        /// an empty array and throws.
        /// </summary>
        public CommandInfo(Type commandType) {
            GetCommandInfo(commandType);
        }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public string[] Aliases { get; private set; }

        public IDictionary<string, ICommandArgumentInfo> Arguments {
            get { return arguments; }
        }

        /// <summary>
        /// Returns the first argument flagged IsDefault, or null when none is.
        /// </summary>
        public ICommandArgumentInfo DefaultArgument {
            get { return arguments.Values.FirstOrDefault(c => c.IsDefault); }
        }

        public string Description { get; set; }

        public string HelpLink { get; set; }

        public bool Hidden { get; set; }

        public bool HasAnonymousArgument {
            get { return arguments.Values.Any(c => c.IsAnonymous); }	
        }

        /// <summary>
        /// Returns a new array on each call, so changes to it do not affect the command's
        /// arguments.
        /// </summary>
        public IList<ICommandArgumentInfo> VisibleArguments {
            get { return Arguments.Values.Where(c => !c.IsHidden).ToArray(); }
        }

        public void AddArgumentInfo(CommandArgumentInfo argumentInfo) {
            // Keys are stored with their exact case, and Add throws on a duplicate name.
            // GetArgument and HasArgument below match names case-insensitively by scanning the
            // values.
            arguments.Add(argumentInfo.ArgumentName, argumentInfo);
        }

        public ICommandArgumentInfo GetArgument(string argumentName) {
            // First throws InvalidOperationException when no argument matches.
            return Arguments.Values.AsQueryable().First(x => 0 == string.Compare(x.ArgumentName, argumentName, StringComparison.OrdinalIgnoreCase));
        }

        public bool HasArgument(string argumentName) {
            foreach(ICommandArgumentInfo argInfo in Arguments.Values)
                if (string.Compare(argInfo.ArgumentName, argumentName, StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            return false;
        }

        public void AssignArgumentValuesToCommand(IUserCommand command, ICommandArgumentValues values) {
            foreach(var propertyInfo in ListArgumentProperties(command.GetType())) {
                UserCommandArgumentAttribute attr = GetCommandArgumentAttribute(propertyInfo);
                // An explicit attribute name is tried first, then the lowercased property name; a
                // property with no parsed value is left unchanged.
                if (attr.Name != null && values.HasArgumentValue(attr.Name))
                    propertyInfo.SetValue(command, values.GetArgumentValue(attr.Name), null);
                else if (values.HasArgumentValue(propertyInfo.Name.ToLowerInvariant()))
                    propertyInfo.SetValue(command, values.GetArgumentValue(propertyInfo.Name.ToLowerInvariant()), null);
            }
        }

        public void SetAlias(string alias) {
            // Replaces any aliases taken from the attribute with this single one.
            Aliases = new[] {alias};
        }

        private void GetCommandInfo(Type commandType) {
            UserCommandAttribute attr = (UserCommandAttribute) commandType.GetCustomAttributes(typeof (UserCommandAttribute), false)[0];
            Aliases = attr.Aliases;
            Description = attr.Description;
            Hidden = attr.Hidden;
            HelpLink = attr.HelpLink;
            List<ICommandArgumentInfo> argsList = new List<ICommandArgumentInfo>();
            foreach(PropertyInfo propertyInfo in ListArgumentProperties(commandType)) {
                UserCommandArgumentAttribute argAttr = GetCommandArgumentAttribute(propertyInfo);
                string argumentName;
                // An unnamed argument takes the property name lowercased, so a property InputFile
                // becomes inputfile.
                if (!string.IsNullOrEmpty(argAttr.Name))
                    argumentName = argAttr.Name;
                else
                    argumentName = propertyInfo.Name.ToLowerInvariant();
                CommandArgumentInfo commandArgInfo = new CommandArgumentInfo(argumentName, propertyInfo.PropertyType);
                commandArgInfo.Description = argAttr.Description;
                commandArgInfo.IsAnonymous = argAttr.Anonymous;
                commandArgInfo.IsDefault = argAttr.Default;
                commandArgInfo.IsHidden = argAttr.Hidden;
                // A Nullable<T> property is always optional, even without Optional on its
                // attribute.
                commandArgInfo.IsOptional = argAttr.Optional || (propertyInfo.PropertyType.IsGenericType && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>));
                commandArgInfo.ParameterType = argAttr.ParameterType;
                argsList.Add(commandArgInfo);
                AddArgumentInfo(commandArgInfo);
            }
        }

        private static IList<PropertyInfo> ListArgumentProperties(Type commandType) {
            // Only public, instance, readable and writable properties are considered, and of those
            // only the ones carrying the argument attribute are returned.
            var properties = from prop in commandType.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                             where prop.CanRead && prop.CanWrite
                             select prop;
            var propertyList = new List<PropertyInfo>();
            foreach(PropertyInfo propInfo in properties) {
                UserCommandArgumentAttribute attr = GetCommandArgumentAttribute(propInfo);
                if (attr != null)
                    propertyList.Add(propInfo);
            }
            return propertyList;
        }

        private static UserCommandArgumentAttribute GetCommandArgumentAttribute(ICustomAttributeProvider propertyInfo) {
            // Inherited attributes count too; when several are present, only the first is used.
            object[] attributes = propertyInfo.GetCustomAttributes(typeof (UserCommandArgumentAttribute), true);
            if (attributes.Length == 0)
                return null;
            return (UserCommandArgumentAttribute) attributes[0];
        }
    }
}
