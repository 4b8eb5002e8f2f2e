using System;
using System.Collections.Generic;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// The settings a user keeps between sessions, by key. Values are read and written through a typed view
    /// (OfTypeString, OfTypeInt, OfTypeBool, OfTypeUserPreferences); a nested UserPreferences holds a group of settings.
    /// </summary>
    [Serializable]
    public class UserPreferences
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public TypedUserPreferences<string> OfTypeString()
        {
            return new TypedUserPreferences<string>(values);
        }

        public TypedUserPreferences<int> OfTypeInt()
        {
            return new TypedUserPreferences<int>(values);
        }

        public TypedUserPreferences<bool> OfTypeBool()
        {
            return new TypedUserPreferences<bool>(values);
        }

        public TypedUserPreferences<UserPreferences> OfTypeUserPreferences()
        {
            return new TypedUserPreferences<UserPreferences>(values);
        }

        /// <summary>
        /// The typed view the extension classes of this assembly hand out.
        /// </summary>
        internal TypedUserPreferences<T> OfType<T>()
        {
            return new TypedUserPreferences<T>(values);
        }
    }

    /// <summary>
    /// The values of one type in a <see cref="UserPreferences"/>.
    /// </summary>
    public class TypedUserPreferences<T>
    {
        private readonly Dictionary<string, object> values;

        internal TypedUserPreferences(Dictionary<string, object> values)
        {
            this.values = values;
        }

        /// <summary>
        /// The value stored under the key; a missing key or a value of another type throws.
        /// </summary>
        public T this[string key]
        {
            get
            {
                object value;
                if (!values.TryGetValue(key, out value) || !(value is T))
                {
                    throw new KeyNotFoundException(string.Format("No user preference '{0}' of type {1}.", key, typeof(T).Name));
                }

                return (T)value;
            }
            set
            {
                values[key] = value;
            }
        }

        /// <summary>
        /// The value stored under the key, or the default when there is none of this type.
        /// </summary>
        public T this[string key, T defaultValue]
        {
            get
            {
                object value;
                return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
            }
        }
    }
}
