// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.
using System;

namespace TreasureChest
{
    /// <summary>
    /// The arguments of a typed factory call, handed to the constructor of the component built,
    /// matched by parameter name first and by type second.
    /// </summary>
    internal sealed class FactoryArguments
    {
        public FactoryArguments(string[] names, Type[] types, object[] values)
        {
            Names = names;
            Types = types;
            Values = values;
        }

        public string[] Names { get; }

        /// <summary>
        /// The declared types of the factory method's parameters (a null value has no type).
        /// </summary>
        public Type[] Types { get; }

        public object[] Values { get; }

        public int Count
        {
            get { return Values.Length; }
        }

        /// <summary>
        /// Index of a not yet used argument with this name that fits the type, or -1.
        /// </summary>
        public int FindByName(string name, Type type, bool[] used)
        {
            for (int i = 0; i < Values.Length; i++)
            {
                if (!used[i] && Names[i] == name && type.IsAssignableFrom(Types[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Index of the first not yet used argument whose type fits, or -1.
        /// </summary>
        public int FindByType(Type type, bool[] used)
        {
            for (int i = 0; i < Values.Length; i++)
            {
                if (!used[i] && type.IsAssignableFrom(Types[i]))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
