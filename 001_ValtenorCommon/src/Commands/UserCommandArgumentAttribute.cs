using System;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// Marks a property of a user command as one of its arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class UserCommandArgumentAttribute : Attribute {
        /// <summary>
        /// Gets or sets the argument name; the lower-cased property name when not set.
        /// </summary>
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the value is given without a name.
        /// </summary>
        public bool Anonymous { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether an unnamed value goes to this argument.
        /// </summary>
        public bool Default { get; set; }

        public bool Hidden { get; set; }

        public bool Optional { get; set; }

        /// <summary>
        /// Gets or sets the scripting parameter type supplying the value when it is not given.
        /// </summary>
        public Type ParameterType { get; set; }
    }
}
