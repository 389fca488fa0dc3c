namespace Valtenor.Common.Props
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Type handler attribute that indicates to the registration mechanism that it should
    /// be registered.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class StorePropertyTypeAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StorePropertyTypeAttribute"/> class.
        /// </summary>
        public StorePropertyTypeAttribute()
        {
        }
    }
}
