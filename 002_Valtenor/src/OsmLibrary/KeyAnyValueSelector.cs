namespace Valtenor.OsmLibrary
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    ///   The key any value selector.
    /// </summary>
    public class KeyAnyValueSelector : IOsmElementSelector, IEquatable<KeyAnyValueSelector>
    {
        #region Fields
        private readonly string key;

        private readonly bool targetsRelation;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyAnyValueSelector"/> class.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        public KeyAnyValueSelector(string key) : this(key, false) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyAnyValueSelector"/> class.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <param name="targetsRelation">
        /// The targets relation.
        /// </param>
        public KeyAnyValueSelector(string key, bool targetsRelation)
        {
            this.key = key;
            this.targetsRelation = targetsRelation;
        }
        #endregion

        #region Public Properties
        /// <summary>
        ///   Gets the key.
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
        /// Gets a value indicating whether [targets relation].
        /// </summary>
        /// <value> <c>true</c>  if [targets relation]; otherwise, <c>false</c>.
        /// </value>
        public bool TargetsRelation
        {
            get
            {
                return this.targetsRelation;
            }
        }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        ///   The equals.
        /// </summary>
        /// <param name="obj"> The obj. </param>
        /// <returns>
        /// True if the object is equal to this one.
        /// </returns>
        [SuppressMessage(
            "Microsoft.Naming", 
            "CA1725:ParameterNamesShouldMatchBaseDeclaration", 
            MessageId = "0#")]
        public bool Equals(KeyAnyValueSelector obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

#pragma warning disable 1634, 1691
            // Keys compare with ordinal, case-sensitive string equality, and TargetsRelation must
            // also match.
            return object.Equals(obj.key, this.key) && object.Equals(obj.TargetsRelation, this.TargetsRelation);
#pragma warning restore 1634, 1691
        }

        /// <summary>
        ///   Determines whether the specified <see cref="Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj"> The <see cref="Object" /> to compare with this instance. </param>
        /// <returns> <c>true</c> if the specified <see cref="Object" /> is equal to this
        ///   instance; otherwise, <c>false</c>.
        /// </returns>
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
            if (obj.GetType() != typeof(KeyAnyValueSelector))
            {
                return false;
            }

            return this.Equals((KeyAnyValueSelector)obj);
        }

        /// <summary>
        ///   Returns a hash code for this instance.
        /// </summary>
        /// <returns> A hash code for this instance, suitable for use in hashing algorithms and data structures
        ///   like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses the key alone, so selectors that differ only in TargetsRelation share
            // a hash code while comparing unequal, which stays consistent with Equals.
            return this.key.GetHashCode();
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
            // When targetsRelation is set, only the parent relation's tags are checked and element
            // is ignored; a missing parent never matches. Otherwise the parent is ignored and only
            // the element's own tags count.
            if (this.targetsRelation)
            {
                if (parentRelation == null)
                {
                    return false;
                }

                return parentRelation.HasTag(this.key);
            }

            return element.HasTag(this.key);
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
        public static bool operator ==(KeyAnyValueSelector left, KeyAnyValueSelector right)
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
        public static bool operator !=(KeyAnyValueSelector left, KeyAnyValueSelector right)
        {
            return !Equals(left, right);
        }
        #endregion
    }
}
