using System;
using System.Collections;

namespace Ixdalin.Infrastructure.ArgumentGuard
{
    /// <summary>
    /// Checks method arguments and throws the standard argument exceptions, naming the parameter.
    /// </summary>
    public static class ArgumentGuard
    {
        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null.
        /// </summary>
        public static void VerifyNullObject(object value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentOutOfRangeException"/> when <paramref name="value"/> lies outside
        /// <paramref name="min"/>..<paramref name="max"/> (both included).
        /// </summary>
        public static void VerifyRange(int value, int min, int max, string parameterName)
        {
            if (value < min || value > max)
            {
                throw new ArgumentOutOfRangeException(parameterName, value, string.Format("The value must lie between {0} and {1}.", min, max));
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> for a null string and
        /// <see cref="ArgumentException"/> for an empty one.
        /// </summary>
        public static void VerifyNullOrEmpty(string value, string parameterName)
        {
            VerifyNullObject(value, parameterName);
            if (value.Length == 0)
            {
                throw new ArgumentException("The string must not be empty.", parameterName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> for a null sequence and
        /// <see cref="ArgumentException"/> for a sequence without elements.
        /// </summary>
        public static void VerifyNullOrEmptyEnumerable(IEnumerable value, string parameterName)
        {
            VerifyNullObject(value, parameterName);
            IEnumerator enumerator = value.GetEnumerator();
            try
            {
                if (!enumerator.MoveNext())
                {
                    throw new ArgumentException("The sequence must contain at least one element.", parameterName);
                }
            }
            finally
            {
                (enumerator as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null and
        /// <see cref="ArgumentException"/> when it is not an instance of <paramref name="expectedType"/>.
        /// </summary>
        public static void VerifyNullAndType(object value, string parameterName, Type expectedType)
        {
            VerifyNullObject(value, parameterName);
            if (!expectedType.IsInstanceOfType(value))
            {
                throw new ArgumentException(
                    string.Format("Expected an instance of {0} but got {1}.", expectedType.FullName, value.GetType().FullName),
                    parameterName);
            }
        }

        /// <summary>
        /// Like <see cref="VerifyNullAndType(object, string, Type)"/>, and returns the value as <typeparamref name="T"/>.
        /// </summary>
        public static T VerifyNullAndType<T>(object value, string parameterName)
        {
            VerifyNullAndType(value, parameterName, typeof(T));
            return (T)value;
        }
    }
}
