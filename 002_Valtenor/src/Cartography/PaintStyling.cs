/*
 * Keeps a styling as named property values, each stored as an object, and records which names
 * changed since the last MarkAllClean. Set adds a name to the dirty set only when the name is new
 * or the stored value differs by object.Equals, so repeated equal writes leave it clean. ApplyDiff
 * reconciles this styling with another through Set, and Reset writes a value while clearing its
 * flag, so a renderer can read DirtyProperties, apply the changes, then clear them.
 */
namespace Valtenor.Cartography
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Represents a styling for a drawing object.
    /// </summary>
    public class PaintStyling
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        private readonly HashSet<string> dirtyProperties = new HashSet<string>();

        public bool HasDirtyProperties
        {
            get
            {
                return dirtyProperties.Count > 0;
            }
        }

        /// <summary>
        /// Returns the live set, not a copy, so changes made through it alter what IsDirty and
        /// HasDirtyProperties report.
        /// </summary>
        public HashSet<string> DirtyProperties
        {
            get
            {
                return dirtyProperties;
            }
        }

        /// <summary>
        /// Makes this styling hold exactly the other's properties: names the other lacks are
        /// removed and marked dirty, then each of the other's entries goes through Set, which marks
        /// only new or changed values. Example: this {a=1,b=2} and other {b=2,c=3} give {b=2,c=3}
        /// with a and c dirty and b untouched.
        /// </summary>
        public void ApplyDiff(PaintStyling withStyling)
        {
            // Removals are gathered first because a Dictionary cannot be modified while it is
            // being enumerated.
            HashSet<string> propertiesToRemove = new HashSet<string>();
            foreach (var entry in properties)
            {
                if (!withStyling.Has(entry.Key))
                {
                    propertiesToRemove.Add(entry.Key);
                }
            }
            
            foreach (var removedProperty in propertiesToRemove)
            {
                dirtyProperties.Add(removedProperty);
                properties.Remove(removedProperty);
            }

            foreach (var entry in withStyling.properties)
            {
                Set(entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// The clone gets the same value references but an empty dirty set.
        /// </summary>
        public PaintStyling CloneStyle()
        {
            PaintStyling clonedStyling = new PaintStyling();
            foreach (var entry in properties)
            {
                clonedStyling.properties.Add(entry.Key, entry.Value);
            }
            return clonedStyling;
        }

        /// <summary>
        /// Throws KeyNotFoundException through Get when the other styling lacks the property;
        /// otherwise the value is written with the usual dirty check.
        /// </summary>
        public void CopyValueFrom(PaintStyling otherStyle, string propertyName)
        {
            Set(propertyName, otherStyle.Get(propertyName));
        }

        public IEnumerable<KeyValuePair<string, object>> EnumerateProperties()
        {
            return properties;
        }

        /// <summary>
        /// A missing name returns defaultValue; a present value is cast to T, so a boxed int read
        /// as float throws InvalidCastException rather than converting.
        /// </summary>
        public T Get<T>(string propertyName, T defaultValue)
        {
            return !properties.ContainsKey(propertyName) ? defaultValue : ((T)properties[propertyName]);
        }

        public object Get(string propertyName)
        {
            if (!properties.ContainsKey(propertyName))
            {
                throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Styling property '{0}' is not defined.", propertyName));
            }
            return properties[propertyName];
        }

        public T Get<T>(string propertyName)
        {
            if (!properties.ContainsKey(propertyName))
            {
                throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Styling property '{0}' is not defined.", propertyName));
            }
            return (T)properties[propertyName];
        }

        public bool Has(string propertyName)
        {
            return properties.ContainsKey(propertyName);
        }

        public bool IsDirty(string propertyName)
        {
            return dirtyProperties.Contains(propertyName);
        }

        public void MarkAllClean()
        {
            dirtyProperties.Clear();
        }

        /// <summary>
        /// A new name is always marked dirty, even when its value is null; an existing name only
        /// when object.Equals reports a difference.
        /// </summary>
        public void Set(string propertyName, object value)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }
            bool dirty = false;

            if (!properties.ContainsKey(propertyName))
            {
                dirty = true;
            }
            else
            {
                if (!Equals(properties[propertyName], value))
                {
                    dirty = true;
                }
            }
            if (dirty)
            {
                properties[propertyName] = value;
                dirtyProperties.Add(propertyName);
            }
        }

        /// <summary>
        /// Same rule as the object overload; the value is boxed for the comparison and for storage.
        /// </summary>
        public void Set<T>(string propertyName, T value)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }
            bool dirty = false;

            if (!properties.ContainsKey(propertyName))
            {
                dirty = true;
            }
            else
            {
                if (!Equals(properties[propertyName], value))
                {
                    dirty = true;
                }
            }
            if (dirty)
            {
                properties[propertyName] = value;
                dirtyProperties.Add(propertyName);
            }
        }

        /// <summary>
        /// Unlike Set, writes unconditionally and removes the dirty flag, adding the name if it was
        /// absent.
        /// </summary>
        public void Reset(string propertyName, object originalValue)
        {
            properties[propertyName] = originalValue;
            dirtyProperties.Remove(propertyName);
        }
    }
}
