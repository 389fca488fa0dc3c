using System;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// Marks a user command class and gives its aliases (the names it is typed with) and help.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class UserCommandAttribute : Attribute {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public string[] Aliases { get; set; }

        /// <summary>
        /// Gets or sets the single alias (setting replaces all aliases).
        /// </summary>
        public string Alias {
            get { return Aliases != null && Aliases.Length > 0 ? Aliases[0] : null; }
            set { Aliases = new[] { value }; }
        }

        public string Description { get; set; }

        public bool Hidden { get; set; }

        public string HelpLink { get; set; }
    }
}
