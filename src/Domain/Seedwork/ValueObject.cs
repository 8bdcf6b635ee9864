/*
 * Gives value objects equality by content. Equals compares every public instance property of the
 * runtime type, GetHashCode folds the same property values into one number, and == and != both
 * route through Equals.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Domain.Seedwork
{
    /// <summary>
    /// Base class of value objects: equal when all their properties are equal. Mapped as owned types.
    /// </summary>
    public abstract class ValueObject<TValueObject> : IEquatable<TValueObject>
        where TValueObject : ValueObject<TValueObject>
    {
        public bool Equals(TValueObject other)
        {
            // The cast to object makes this a plain reference null test instead of a call to the
            // overloaded == operator.
            if ((object)other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .All(p => Equals(p.GetValue(this, null), p.GetValue(other, null)));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TValueObject);
        }

        public override int GetHashCode()
        {
            // Starts at 17 and folds in each value as hash * 31 + its hash, with null counting as
            // 0; hashes 5 then 7 give (17*31+5)*31+7 = 16499.
            return GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Select(p => p.GetValue(this, null))
                .Aggregate(17, (hash, value) => hash * 31 + (value == null ? 0 : value.GetHashCode()));
        }

        public static bool operator ==(ValueObject<TValueObject> left, ValueObject<TValueObject> right)
        {
            // Equals(left, null) is true only when left is null, so two nulls are equal and a null
            // never equals a value.
            return Equals(left, null) ? Equals(right, null) : left.Equals(right);
        }

        public static bool operator !=(ValueObject<TValueObject> left, ValueObject<TValueObject> right)
        {
            return !(left == right);
        }
    }
}
