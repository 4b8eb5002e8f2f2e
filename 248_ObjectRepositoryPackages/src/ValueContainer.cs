using System.Collections.Generic;

namespace ObjectRepository.Packages
{
  /// <summary>
  /// Stores values of a type TValue, keyed by a type TKey.
  /// This class implements a sparse storage strategy that saves memory by
  /// not storing values that are equal to a pre-defined default
  /// value.
  /// Null keys can be treated as special keys that always have the pre-defined default value
  /// when IgnoreNullKeys is true. This is useful for cases where a value is
  /// attached to objects that may be null, as this class also ignores all
  /// attempts to set values for null keys.
  /// </summary>
  public class ValueContainer<TKey, TValue> where TKey: class {
    /// <summary>
    /// Only values that differ from this default are stored. It is compared with object.Equals.
    /// </summary>
    readonly TValue defaultValue;
    public bool IgnoreNullKeys { get; set; }

    readonly Dictionary<TKey, TValue> entries = new Dictionary<TKey, TValue>();

    public ValueContainer(TValue defaultValue) {
      this.defaultValue = defaultValue;
    }

    public TValue this[TKey key]
    {
      get {
        // When IgnoreNullKeys is false, a null key reaches the Dictionary, which throws
        // ArgumentNullException.
        if(key == null && IgnoreNullKeys) {
          return defaultValue;
        }

        TValue value;
        if(entries.TryGetValue(key, out value)) {
          return value;
        }

        return defaultValue;
      }

      set {
        if (key == null && IgnoreNullKeys) {
          return;
        }

        // Assigning the default removes the entry, so the dictionary holds only values that differ
        // from it.
        if (object.Equals(value, defaultValue)) {
          entries.Remove(key);
        }
        else {
          entries[key] = value;
        }
      }
    }
  }
}
