namespace Valtenor.Common.Props
{
    using System;

    /// <summary>
    /// Creates type handler instances.
    /// </summary>
    public interface ITypeHandlersFactory
    {
        /// <summary>
        /// Creates a type handler of the given handler type.
        /// </summary>
        ITypeHandler CreateTypeHandler(Type typeHandlerType);

        /// <summary>
        /// Creates a type handler of the given handler type.
        /// </summary>
        TTypeHandler CreateTypeHandlerGeneric<TTypeHandler>() where TTypeHandler : ITypeHandler;
    }
}
