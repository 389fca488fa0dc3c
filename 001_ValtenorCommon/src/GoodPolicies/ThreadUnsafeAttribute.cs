namespace Valtenor.Common.GoodPolicies
{
    using System;

    /// <summary>
    /// Marks a type whose instances must be used by one thread at a time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct | AttributeTargets.Method, Inherited = false)]
    public sealed class ThreadUnsafeAttribute : Attribute
    {
    }
}
