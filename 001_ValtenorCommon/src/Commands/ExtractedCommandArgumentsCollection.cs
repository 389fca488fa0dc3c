/*
 * Keeps extracted command arguments in the order they were added and exposes them by count, index
 * and enumeration; the list itself is private, so AddArgument is the only way to add to it.
 */
using System.Collections;
using System.Collections.Generic;

namespace Valtenor.Common.Commands {
    /// <summary>
    /// The arguments extracted from a command line, in order.
    /// </summary>
    public class ExtractedCommandArgumentsCollection : IEnumerable<ExtractedCommandArgument> {
        private readonly List<ExtractedCommandArgument> arguments = new List<ExtractedCommandArgument>();

        public int Count {
            get { return arguments.Count; }
        }

        public ExtractedCommandArgument this[int index] {
            get { return arguments[index]; }
        }

        public void AddArgument(ExtractedCommandArgument argument) {
            arguments.Add(argument);
        }

        public IEnumerator<ExtractedCommandArgument> GetEnumerator() {
            return arguments.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both walk the same list.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
