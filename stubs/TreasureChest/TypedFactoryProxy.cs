// Part of a stand-in for the TreasureChest IoC container (no package registry serves it), written from its callers in this tree.
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace TreasureChest
{
    /// <summary>
    /// Implements a typed factory interface for <see cref="IChestFilling.AddFactory{TFactory}"/>.
    /// A method with a return value builds (or hands out) the component registered for the return
    /// type, passing the method's arguments to its constructor; a method returning void gives its
    /// arguments back to the chest (IFactory.Destroy).
    /// </summary>
    internal sealed class TypedFactoryProxy : RealProxy, IRemotingTypeInfo
    {
        private readonly Type factoryType;
        private readonly Chest chest;

        public TypedFactoryProxy(Type factoryType, Chest chest) : base(factoryType)
        {
            this.factoryType = factoryType;
            this.chest = chest;
        }

        public string TypeName
        {
            get { return factoryType.FullName; }
            set { }
        }

        /// <summary>
        /// The proxy can be cast only to the factory interface and what it extends.
        /// </summary>
        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsAssignableFrom(factoryType);
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            MethodInfo method = (MethodInfo)call.MethodBase;
            object[] args = call.Args;
            try
            {
                object result = null;
                if (method.DeclaringType == typeof(object))
                {
                    result = method.Name == "Equals"
                        ? ReferenceEquals(args[0], GetTransparentProxy())
                        : method.Invoke(this, args);
                }
                else if (method.ReturnType == typeof(void))
                {
                    foreach (object arg in args)
                    {
                        chest.Return(arg);
                    }
                }
                else
                {
                    result = chest.CreateForFactory(method, args);
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }
    }
}
