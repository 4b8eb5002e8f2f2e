/*
 * Identifies one server connection by network address, user name and password, all set once in the
 * constructor and read-only afterwards, which lets instances act as dictionary keys.
 */
using System.Diagnostics;

namespace Ixdalin.Vms.Core.DibosManager {
  [DebuggerDisplay("Dibos: {networkAddress}, User: {username}, Psswrd: {password}")]
  public class DibosDescriptor {
    protected string networkAddress;
    protected string username;
    protected string password;

    public DibosDescriptor(string networkAddress, string username, string password) {
      this.networkAddress = networkAddress;
      this.username = username;
      this.password = password;
    }

    public string NetworkAddress {
      get {
        return networkAddress;
      }
    }

    public override string ToString() {
      return string.Format("Dibos: {0}, User: {1}", networkAddress, username);
    }

    public string Username {
      get {
        return username;
      }
    }

    public string Password {
      get {
        return password;
      }
    }

    /// <summary>
    /// Equal only when all three strings match with ordinal comparison; the hash combines the same
    /// three fields, so equal descriptors hash alike.
    /// </summary>
    public override bool Equals(object obj) {
      var other = obj as DibosDescriptor;

      if (other == null)
        return false;

      return (networkAddress == other.networkAddress &&
              username == other.username &&
              password == other.password);
    }

    public override int GetHashCode() {
      return networkAddress.GetHashCode() ^ username.GetHashCode() ^ password.GetHashCode();
    }
  }
}
