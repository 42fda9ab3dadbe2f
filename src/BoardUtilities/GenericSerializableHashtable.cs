using System;
using System.Collections;
using System.Runtime.Serialization;

namespace BoardUtilities
{
    /// <summary>
    /// A serializable hashtable with typed access; a missing key reads as the default value.
    /// </summary>
    [Serializable]
    public class GenericSerializableHashtable<TKey, TValue> : Hashtable
    {
        public GenericSerializableHashtable()
        {
        }

        protected GenericSerializableHashtable(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public TValue this[TKey key]
        {
            get { return base[key] is TValue ? (TValue)base[key] : default(TValue); }
            set { base[key] = value; }
        }

        public void Add(TKey key, TValue value)
        {
            base.Add(key, value);
        }

        /// <summary>
        /// The key of a value; the default key when no key has it.
        /// </summary>
        public TKey GetKey(TValue value)
        {
            foreach (DictionaryEntry entry in this)
            {
                if (Equals(entry.Value, value))
                {
                    return (TKey)entry.Key;
                }
            }
            return default(TKey);
        }
    }
}
