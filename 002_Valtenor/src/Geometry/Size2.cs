/*
 * A mutable generic width-and-height value type whose equality, hash and operators compare both
 * parts with T.Equals. The default value has both parts at T's default, for example 0 by 0 for
 * numeric T.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Geometry
{
    [Serializable]
    public struct Size2<T> : IEquatable<Size2<T>>
    {
        public Size2(T width, T height)
        {
            this.width = width;
            this.height = height;
        }

        private T width;

        public T Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        private T height;

        public T Height
        {
            get
            {
                return this.height;
            }

            set
            {
                this.height = value;
            }
        }

        #region overrides

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // An object of any other type, including a boxed Size2 of a different T, is unequal.
            // The typed Equals then compares both parts.
            if (!(obj is Size2<T>))
                return false;
            return Equals((Size2<T>)obj);
        }

        public override int GetHashCode()
        {
            // The XOR makes the hash symmetric, so a 2 by 3 and a 3 by 2 size share a hash. Equals
            // still tells them apart.
            return width.GetHashCode() ^ height.GetHashCode();
        }

        #endregion

        #region IEquatable<Size2<T>> Members

        public bool Equals(Size2<T> other)
        {
            return this.width.Equals(other.width) && this.height.Equals(other.height);
        }

        #endregion

        public static bool operator ==(Size2<T> a, Size2<T> b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Size2<T> a, Size2<T> b)
        {
            return !(a.Equals(b));
        }
    }
}
