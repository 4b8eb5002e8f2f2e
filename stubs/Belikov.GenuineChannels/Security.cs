// Stand-in for Belikov.GenuineChannels: security sessions. KeyProvider_Basic is the session without encryption or
// signing, so messages travel as the formatter wrote them; the key store only keeps the providers set into it. Of the
// security session parameters the channel uses the timeout: a positive one (on the transport context, or put on the
// calling thread by a SecurityContextKeeper, which wins) replaces GenuineParameter.InvocationTimeout; TimeSpan.MinValue
// keeps it.
using System;
using System.Collections;

namespace Belikov.GenuineChannels.Security
{
    public interface IKeyProvider
    {
    }

    public class KeyProvider_Basic : IKeyProvider
    {
    }

    public interface IKeyStore
    {
        void SetKey(string name, IKeyProvider keyProvider);
    }

    internal sealed class KeyStore : IKeyStore
    {
        private readonly Hashtable keys = Hashtable.Synchronized(new Hashtable());

        public void SetKey(string name, IKeyProvider keyProvider) => keys[name] = keyProvider;
    }

    [Flags]
    public enum SecuritySessionAttributes
    {
        None = 0,
    }

    public class SecuritySessionParameters
    {
        public SecuritySessionParameters(string name, SecuritySessionAttributes attributes, TimeSpan timeout)
        {
            Name = name;
            Attributes = attributes;
            Timeout = timeout;
        }

        public string Name { get; }

        public SecuritySessionAttributes Attributes { get; }

        public TimeSpan Timeout { get; }
    }

    public interface ISetSecuritySession
    {
        SecuritySessionParameters SecuritySessionParameters { get; set; }
    }

    /// <summary>Puts security session parameters on the calling thread until it is disposed.</summary>
    public class SecurityContextKeeper : IDisposable
    {
        [ThreadStatic]
        private static SecuritySessionParameters current;

        private readonly SecuritySessionParameters previous;

        public SecurityContextKeeper(SecuritySessionParameters parameters)
        {
            previous = current;
            current = parameters;
        }

        internal static SecuritySessionParameters Current => current;

        public void Dispose() => current = previous;
    }
}
