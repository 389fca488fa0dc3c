namespace Valtenor.Common.Props
{
    using System;

    /// <summary>
    /// Keeps the type handlers and finds them by value type or by handler type.
    /// </summary>
    public interface ITypeHandlersRegistry
    {
        /// <summary>
        /// Finds the handler whose native type is the given value type.
        /// </summary>
        ITypeHandler FindTypeHandlerBasedOnValueType(Type valueType);

        /// <summary>
        /// Gets (creating on first use) the handler instance of the given handler type.
        /// </summary>
        ITypeHandler GetTypeHandlerInstance(Type typeHandlerType);

        /// <summary>
        /// Registers a handler instance.
        /// </summary>
        void RegisterTypeHandler(ITypeHandler typeHandler);
    }
}
