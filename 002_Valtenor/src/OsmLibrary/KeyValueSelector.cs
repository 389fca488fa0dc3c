namespace Valtenor.OsmLibrary
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    /// The key value selector.
    /// </summary>
    public class KeyValueSelector : IOsmElementSelector, IEquatable<KeyValueSelector>
    {
        #region Fields
        private readonly string key;

        private readonly string value;

        private bool targetsRelation;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyValueSelector"/> class. 
        /// It constructs a selector that decides whether 
        /// the specified OSM object matches it based on it's key-value pair.
        /// </summary>
        /// <param name="key">
        /// Key of the key-value pair.
        /// </param>
        /// <param name="value">
        /// Value of the key-value pair.
        /// </param>
        public KeyValueSelector(string key, string value) : this(key, value, false) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyValueSelector"/> class. 
        /// </summary>
        /// <param name="key">
        /// Key of the key-value pair.
        /// </param>
        /// <param name="value">
        /// Value of the key-value pair.
        /// </param>
        /// <param name="targetsRelation">
        /// If this is <c>true</c> then the selector should be applied to the relation of the element being selected.
        /// </param>
        public KeyValueSelector(string key, string value, bool targetsRelation)
        {
            // Both null checks are needed because GetHashCode calls GetHashCode on key and on
            // value directly.
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            this.key = key;
            this.value = value;
            this.targetsRelation = targetsRelation;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value> The key. </value>
        public string Key
        {
            get
            {
                return this.key;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [targets relation].
        /// </summary>
        /// <value> <c>true</c>  if [targets relation]; otherwise, <c>false</c>.
        /// </value>
        public bool TargetsRelation
        {
            get
            {
                return this.targetsRelation;
            }

            // Changing this alters Equals results, including for an instance already stored in a
            // collection.
            set
            {
                this.targetsRelation = value;
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value> The value. </value>
        public string Value
        {
            get
            {
                return this.value;
            }
        }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        ///   Determines whether the specified <see cref="KeyValueSelector" /> is equal to this instance.
        /// </summary>
        /// <param name="other"> The <see cref="KeyValueSelector" /> to compare with this instance. </param>
        /// <returns> <c>true</c> if the specified <see cref="KeyValueSelector" /> is equal to this
        ///   instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(KeyValueSelector other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

#pragma warning disable 1634, 1691
            // Key and value compare with ordinal, case-sensitive string equality, and
            // TargetsRelation must also match.
            return object.Equals(
                other.key, this.key) && object.Equals(other.value, this.value) && object.Equals(other.TargetsRelation, this.TargetsRelation);
#pragma warning restore 1634, 1691
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">
        /// The object to check.
        /// </param>
        /// <returns>
        /// <c>true</c> if the specified object is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0#")]
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // This is an exact type comparison, so an instance of a derived type is never equal to
            // this one.
            if (obj.GetType() != typeof(KeyValueSelector))
            {
                return false;
            }

            return this.Equals((KeyValueSelector)obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Multiplying the key hash before the XOR keeps swapped pairs apart. With plain XOR,
            // key "a" with value "b" and key "b" with value "a" would always collide.
            // TargetsRelation is left out, so changing it never changes the hash code.
            return (this.key.GetHashCode() * 397) ^ this.value.GetHashCode();
        }

        /// <summary>
        /// The is match.
        /// </summary>
        /// <param name="parentRelation">
        /// The parent relation.
        /// </param>
        /// <param name="element">
        /// The element.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsMatch(OsmRelation parentRelation, OsmObjectBase element)
        {
            // When targetsRelation is set, only the parent relation is tested and a missing parent
            // never matches. In both branches the key and the value must match together.
            if (this.targetsRelation)
            {
                if (parentRelation == null)
                {
                    return false;
                }

                return parentRelation.HasTag(this.key, this.value);
            }

            return element.HasTag(this.key, this.value);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // TargetsRelation is not included, so two unequal selectors can produce the same text.
            return string.Format(CultureInfo.InvariantCulture, "Key: {0}, Value: {1}", this.key, this.value);
        }

        /// <summary>
        /// The operator ==.
        /// </summary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool operator ==(KeyValueSelector left, KeyValueSelector right)
        {
            // The static object.Equals treats two nulls as equal and a single null as unequal
            // before calling the virtual Equals.
            return Equals(left, right);
        }

        /// <summary>
        /// The operator !=.
        /// </summary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool operator !=(KeyValueSelector left, KeyValueSelector right)
        {
            return !Equals(left, right);
        }
        #endregion
    }
}
