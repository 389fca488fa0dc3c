namespace Valtenor.Common.GoodPolicies
{
    using System;

    /// <summary>
    /// Marks a type whose members may be called from several threads at once.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct | AttributeTargets.Method, Inherited = false)]
    public sealed class ThreadSafeAttribute : Attribute
    {
    }
}
