namespace Valtenor.Common.Props
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The properties event args.
    /// </summary>
    public class PropertiesEventArgs : EventArgs
    {
        /// <summary>
        /// The properties.
        /// </summary>
        private readonly IPropertiesBag properties;

        /// <summary>
        /// The changed properties ids.
        /// </summary>
        private readonly ICollection<string> changedPropertiesIds;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertiesEventArgs"/> class.
        /// </summary>
        /// <param name="properties">
        /// The properties.
        /// </param>
        /// <param name="changedPropertiesIds">
        /// The changed properties ids.
        /// </param>
        public PropertiesEventArgs(IPropertiesBag properties, ICollection<string> changedPropertiesIds)
        {
            // The ids collection is kept by reference, not copied.
            this.properties = properties;
            this.changedPropertiesIds = changedPropertiesIds;
        }

        /// <summary>
        /// Gets the changed properties ids.
        /// </summary>
        /// <value>
        /// The changed properties ids.
        /// </value>
        public ICollection<string> ChangedPropertiesIds
        {
            get { return this.changedPropertiesIds; }
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public IPropertiesBag Properties
        {
            get { return this.properties; }
        }

        /// <summary>
        /// Returns whether between changed property ids is any of provided.
        /// </summary>
        /// <param name="propertiesIds">The properties ids.</param>
        /// <returns>True is at least one of the changed properties is in the collection.</returns>
        public bool HasOneOf(params string[] propertiesIds)
        {
            // Returns on the first match; an empty argument list always gives false. The check
            // depends on the collection's Contains, which is case-sensitive for arrays.
            foreach (string id in propertiesIds)
            {
                if (this.changedPropertiesIds.Contains(id))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
