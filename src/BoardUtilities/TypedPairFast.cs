using System;
using System.Collections.Generic;

namespace BoardUtilities
{
    /// <summary>
    /// A pair of values, equal to any pair with equal values (usable as a dictionary key).
    /// </summary>
    [Serializable]
    public class TypedPairFast<T1, T2>
    {
        public TypedPairFast(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; private set; }
        public T2 Second { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as TypedPairFast<T1, T2>;
            return other != null && EqualityComparer<T1>.Default.Equals(First, other.First) && EqualityComparer<T2>.Default.Equals(Second, other.Second);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T1>.Default.GetHashCode(First) * 31 + EqualityComparer<T2>.Default.GetHashCode(Second);
        }
    }
}
