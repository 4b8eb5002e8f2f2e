using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Config.VcsConfigManagerExtensions
{
    /// <summary>Which device accounts a password can be set for.</summary>
    public enum PasswordModeEnum
    {
        /// <summary>Encoders and streaming gateways: service, user and live.</summary>
        Encoder,

        /// <summary>Decoders have no live user: service and user.</summary>
        Decoder
    }

    /// <summary>A device account as the password dialogs list it.</summary>
    public class UserNameItem
    {
        public UserNameItem(string userName)
        {
            UserName = userName;
        }

        public string UserName { get; }

        public override string ToString()
        {
            return UserName;
        }
    }

    /// <summary>The device accounts (by their RCP+ names) offered for each password mode.</summary>
    public class UserNamesProvider
    {
        public static readonly IDictionary<string, UserNameItem> UserNames = new[] { "service", "user", "live" }
            .ToDictionary(name => name, name => new UserNameItem(name));

        public object[] GetUserNames(PasswordModeEnum passwordMode)
        {
            return UserNames.Values
                .Where(item => passwordMode != PasswordModeEnum.Decoder || item.UserName != "live")
                .ToArray<object>();
        }
    }
}
