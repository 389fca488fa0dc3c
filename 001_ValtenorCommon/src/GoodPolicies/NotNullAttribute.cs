namespace Valtenor.Common.GoodPolicies
{
    using System;

    /// <summary>
    /// Marks a parameter, field, property or return value that must never be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.ReturnValue, Inherited = true)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
