namespace Valtenor.Common.Props
{
    using System;
    using System.Diagnostics;

    using Valtenor.Common.Misc;

    /// <summary>
    /// Stores type handlers without lifecycle management or ref-counting for
    /// component-based lifetime management.
    /// </summary>
    [DebuggerDisplay("Count={Count}")]
    public class SimpleTypeHandlersFactory : ITypeHandlersFactory
    {
        /// <summary>
        /// Creates the type handler.
        /// </summary>
        /// <param name="typeHandlerType">Type of the type handler.</param>
        /// <returns>An instance of type handler.</returns>
        public ITypeHandler CreateTypeHandler(Type typeHandlerType)
        {
            // The handler type needs a public parameterless constructor; each call creates a new
            // instance, which is never cached or disposed here.
            return (ITypeHandler)Activator.CreateInstance(typeHandlerType);
        }

        /// <summary>
        /// Creates the type handler of type <typeparamref name="TTypeHandler"/>.
        /// </summary>
        public TTypeHandler CreateTypeHandlerGeneric<TTypeHandler>() where TTypeHandler : ITypeHandler
        {
            return (TTypeHandler)this.CreateTypeHandler(typeof(TTypeHandler));
        }
    }
}
