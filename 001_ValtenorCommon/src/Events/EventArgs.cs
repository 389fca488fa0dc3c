/*
 * Event argument types that carry one or two values, fixed at construction and exposed through
 * read-only properties, so handlers receive typed data without a new EventArgs subclass for each
 * case.
 */
using System;

namespace Valtenor.Common.Events {
    public class EventArgs<T> : EventArgs {
        private readonly T value;

        public EventArgs(T value) {
            this.value = value;
        }

        public T Value {
            get { return value; }
        }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "1")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "2")]
    public class EventArgs<T1, T2> : EventArgs {
        private readonly T1 value1;
        private readonly T2 value2;

        public EventArgs(T1 value1, T2 value2) {
            this.value1 = value1;
            this.value2 = value2;
        }

        public T1 Value1 {
            get { return value1; }
        }

        public T2 Value2 {
            get { return value2; }
        }
    }
}
