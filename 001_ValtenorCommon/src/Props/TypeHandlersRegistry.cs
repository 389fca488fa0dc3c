namespace Valtenor.Common.Props
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using log4net;

    /// <summary>
    /// Keeps type handler instances. The handlers of this assembly marked with
    /// <see cref="StorePropertyTypeAttribute"/> are registered on construction.
    /// </summary>
    public class TypeHandlersRegistry : ITypeHandlersRegistry
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ITypeHandlersFactory typeHandlersFactory;

        private readonly List<ITypeHandler> typeHandlers = new List<ITypeHandler>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeHandlersRegistry"/> class.
        /// </summary>
        /// <param name="typeHandlersFactory">The factory creating the handlers.</param>
        public TypeHandlersRegistry(ITypeHandlersFactory typeHandlersFactory)
        {
            this.typeHandlersFactory = typeHandlersFactory;

            foreach (Type type in typeof(TypeHandlersRegistry).Assembly.GetTypes())
            {
                if (!type.IsAbstract && typeof(ITypeHandler).IsAssignableFrom(type)
                    && type.IsDefined(typeof(StorePropertyTypeAttribute), false))
                {
                    this.GetTypeHandlerInstance(type);
                }
            }
        }

        /// <summary>
        /// Finds the handler for values of the type: first by its native type, then by
        /// <see cref="ITypeHandler.IsNativeValueType"/>.
        /// </summary>
        /// <param name="valueType">The value type.</param>
        /// <returns>The handler, or null if there is none.</returns>
        public ITypeHandler FindTypeHandlerBasedOnValueType(Type valueType)
        {
            lock (this.typeHandlers)
            {
                ITypeHandler found = this.typeHandlers.Find(h => h.NativeValueType == valueType);
                if (found == null)
                {
                    found = this.typeHandlers.Find(h => h.IsNativeValueType(valueType));
                }

                if (found == null && log.IsDebugEnabled)
                {
                    log.DebugFormat("No type handler for {0}", valueType);
                }

                return found;
            }
        }

        /// <summary>
        /// Gets the handler instance of the handler type, creating and registering it on first use.
        /// </summary>
        /// <param name="typeHandlerType">The type of the handler.</param>
        /// <returns>The handler.</returns>
        public ITypeHandler GetTypeHandlerInstance(Type typeHandlerType)
        {
            lock (this.typeHandlers)
            {
                ITypeHandler found = this.typeHandlers.Find(h => h.GetType() == typeHandlerType);
                if (found == null)
                {
                    found = this.typeHandlersFactory.CreateTypeHandler(typeHandlerType);
                    this.typeHandlers.Add(found);
                }

                return found;
            }
        }

        /// <summary>
        /// Registers a handler instance; it replaces an earlier handler of the same type.
        /// </summary>
        /// <param name="typeHandler">The handler.</param>
        public void RegisterTypeHandler(ITypeHandler typeHandler)
        {
            lock (this.typeHandlers)
            {
                this.typeHandlers.RemoveAll(h => h.GetType() == typeHandler.GetType());
                this.typeHandlers.Add(typeHandler);
            }
        }
    }
}
