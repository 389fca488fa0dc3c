// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.
using System;
using System.Collections.Generic;
using TreasureChest.Policies;

namespace TreasureChest
{
    /// <summary>
    /// One registered component: the services it is fetched under, how it is built and how long
    /// its instances live.
    /// </summary>
    internal sealed class Registration : IRegistrationHandler
    {
        public Registration(Lifestyle lifestyle, Type implementationType)
        {
            Lifestyle = lifestyle;
            ImplementationType = implementationType;
        }

        public List<Type> Services { get; } = new List<Type>();

        /// <summary>
        /// The class to build; null until it has been looked up for an interface registration.
        /// </summary>
        public Type ImplementationType { get; set; }

        public Lifestyle Lifestyle { get; set; }

        /// <summary>
        /// Constructor arguments given by parameter name (<see cref="ServiceRegistration{T}.Arg"/>).
        /// </summary>
        public Dictionary<string, object> Args { get; } = new Dictionary<string, object>();

        public List<Action<object>> OnCreate { get; } = new List<Action<object>>();

        public List<Action<object>> OnDestroy { get; } = new List<Action<object>>();

        /// <summary>
        /// Builds the instance instead of a constructor (typed factories); null for classes.
        /// </summary>
        public Func<object> Creator { get; set; }

        /// <summary>
        /// The singleton instance once it exists.
        /// </summary>
        public object Instance { get; set; }

        public bool HasInstance { get; set; }

        /// <summary>
        /// Pooled instances that have been returned and wait to be handed out again.
        /// </summary>
        public Stack<object> Pool { get; } = new Stack<object>();

        public override string ToString()
        {
            return string.Join(", ", Services.ConvertAll(s => s.FullName).ToArray())
                + " -> " + (ImplementationType != null ? ImplementationType.FullName : "?") + " (" + Lifestyle + ")";
        }
    }
}
