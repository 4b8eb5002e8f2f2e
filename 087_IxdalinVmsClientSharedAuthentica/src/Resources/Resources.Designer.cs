namespace Ixdalin.Vms.Client.Shared.Authentication.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ixdalin.Vms.Client.Shared.Authentication.Resources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string BotoomStatusText_OtherAuthenticationError {
            get {
                return ResourceManager.GetString("BotoomStatusText_OtherAuthenticationError", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_4eyesOptional {
            get {
                return ResourceManager.GetString("BottomStatusText_4eyesOptional", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_4eyesRequired {
            get {
                return ResourceManager.GetString("BottomStatusText_4eyesRequired", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_AuthenticationDisabled {
            get {
                return ResourceManager.GetString("BottomStatusText_AuthenticationDisabled", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_IncompatibleVersion {
            get {
                return ResourceManager.GetString("BottomStatusText_IncompatibleVersion", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_MaxClientReached {
            get {
                return ResourceManager.GetString("BottomStatusText_MaxClientReached", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_MultipleLogonOfOperatorsDenied {
            get {
                return ResourceManager.GetString("BottomStatusText_MultipleLogonOfOperatorsDenied", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_NewPasswordNoMatch {
            get {
                return ResourceManager.GetString("BottomStatusText_NewPasswordNoMatch", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_NoLocalConfiguration {
            get {
                return ResourceManager.GetString("BottomStatusText_NoLocalConfiguration", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_NoLogonPermission {
            get {
                return ResourceManager.GetString("BottomStatusText_NoLogonPermission", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_PasswordHasExpired {
            get {
                return ResourceManager.GetString("BottomStatusText_PasswordHasExpired", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_RemoteAccessDenied {
            get {
                return ResourceManager.GetString("BottomStatusText_RemoteAccessDenied", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_ServerNotReachable {
            get {
                return ResourceManager.GetString("BottomStatusText_ServerNotReachable", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_SshClientAuthenticationFailed {
            get {
                return ResourceManager.GetString("BottomStatusText_SshClientAuthenticationFailed", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_SshTunnelUnavailable {
            get {
                return ResourceManager.GetString("BottomStatusText_SshTunnelUnavailable", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_UserAccountIsDisabled {
            get {
                return ResourceManager.GetString("BottomStatusText_UserAccountIsDisabled", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_UserMustChangePassword {
            get {
                return ResourceManager.GetString("BottomStatusText_UserMustChangePassword", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_WrongLicense {
            get {
                return ResourceManager.GetString("BottomStatusText_WrongLicense", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_WrongNameOrPassword {
            get {
                return ResourceManager.GetString("BottomStatusText_WrongNameOrPassword", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_WrongPasswordTooManyTimes {
            get {
                return ResourceManager.GetString("BottomStatusText_WrongPasswordTooManyTimes", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_WrongSchedule {
            get {
                return ResourceManager.GetString("BottomStatusText_WrongSchedule", resourceCulture);
            }
        }
        
        internal static string BottomStatusText_WrongUserGroupType {
            get {
                return ResourceManager.GetString("BottomStatusText_WrongUserGroupType", resourceCulture);
            }
        }
        
        internal static string BrowseManagementServersTitle {
            get {
                return ResourceManager.GetString("BrowseManagementServersTitle", resourceCulture);
            }
        }
        
        internal static string CacheFileInvalidText {
            get {
                return ResourceManager.GetString("CacheFileInvalidText", resourceCulture);
            }
        }
        
        internal static string CacheFileInvalidTitle {
            get {
                return ResourceManager.GetString("CacheFileInvalidTitle", resourceCulture);
            }
        }
        
        internal static string ChangePwdErrorAccountDisabled {
            get {
                return ResourceManager.GetString("ChangePwdErrorAccountDisabled", resourceCulture);
            }
        }
        
        internal static string ChangePwdErrorComplexity {
            get {
                return ResourceManager.GetString("ChangePwdErrorComplexity", resourceCulture);
            }
        }
        
        internal static string ChangePwdErrorExternalUser {
            get {
                return ResourceManager.GetString("ChangePwdErrorExternalUser", resourceCulture);
            }
        }
        
        internal static string ChangePwdErrorFormerPwd {
            get {
                return ResourceManager.GetString("ChangePwdErrorFormerPwd", resourceCulture);
            }
        }
        
        internal static string ChangePwdErrorIncompatibleVersion {
            get {
                return ResourceManager.GetString("ChangePwdErrorIncompatibleVersion", resourceCulture);
            }
        }
        
        internal static string ChangePwdErrorLength {
            get {
                return ResourceManager.GetString("ChangePwdErrorLength", resourceCulture);
            }
        }
        
        internal static string ChangePwdErrorNoPermission {
            get {
                return ResourceManager.GetString("ChangePwdErrorNoPermission", resourceCulture);
            }
        }
        
        internal static string ChangePwdErrorOther {
            get {
                return ResourceManager.GetString("ChangePwdErrorOther", resourceCulture);
            }
        }
        
        internal static string ChangePwdErrorPasswordIncorrect {
            get {
                return ResourceManager.GetString("ChangePwdErrorPasswordIncorrect", resourceCulture);
            }
        }
        
        internal static string ChangePwdErrorServerNotReachable {
            get {
                return ResourceManager.GetString("ChangePwdErrorServerNotReachable", resourceCulture);
            }
        }
        
        internal static string ChangePwdErrorWrongPasswordTooManyTimes {
            get {
                return ResourceManager.GetString("ChangePwdErrorWrongPasswordTooManyTimes", resourceCulture);
            }
        }
        
        internal static string ChangePwdErrorWrongUserGroupType {
            get {
                return ResourceManager.GetString("ChangePwdErrorWrongUserGroupType", resourceCulture);
            }
        }
        
        internal static string ChangePwdInitial {
            get {
                return ResourceManager.GetString("ChangePwdInitial", resourceCulture);
            }
        }
        
        internal static string ChangePwdNone {
            get {
                return ResourceManager.GetString("ChangePwdNone", resourceCulture);
            }
        }
        
        internal static string DownloadingConfigurationOfServer {
            get {
                return ResourceManager.GetString("DownloadingConfigurationOfServer", resourceCulture);
            }
        }
        
        internal static string NewConfigAvailableQuestion {
            get {
                return ResourceManager.GetString("NewConfigAvailableQuestion", resourceCulture);
            }
        }
        
        internal static string NewConfigurationAvailableTitle {
            get {
                return ResourceManager.GetString("NewConfigurationAvailableTitle", resourceCulture);
            }
        }
        
        internal static string PrivateAddressLabel {
            get {
                return ResourceManager.GetString("PrivateAddressLabel", resourceCulture);
            }
        }
        
        internal static string ListColumnName {
            get {
                return ResourceManager.GetString("ListColumnName", resourceCulture);
            }
        }
        
        internal static string ListColumnAddress {
            get {
                return ResourceManager.GetString("ListColumnAddress", resourceCulture);
            }
        }
        
        internal static string ListColumnDescription {
            get {
                return ResourceManager.GetString("ListColumnDescription", resourceCulture);
            }
        }
        
        internal static string FilterLabel {
            get {
                return ResourceManager.GetString("FilterLabel", resourceCulture);
            }
        }
        
        internal static string OkButton {
            get {
                return ResourceManager.GetString("OkButton", resourceCulture);
            }
        }
        
        internal static string CancelButton {
            get {
                return ResourceManager.GetString("CancelButton", resourceCulture);
            }
        }
        
        internal static string ChangeEmsButton {
            get {
                return ResourceManager.GetString("ChangeEmsButton", resourceCulture);
            }
        }
        
        internal static string EmsServerTitle {
            get {
                return ResourceManager.GetString("EmsServerTitle", resourceCulture);
            }
        }
        
        internal static string ServerAddressLabel {
            get {
                return ResourceManager.GetString("ServerAddressLabel", resourceCulture);
            }
        }
        
        internal static string UserNameLabel {
            get {
                return ResourceManager.GetString("UserNameLabel", resourceCulture);
            }
        }
        
        internal static string PasswordLabel {
            get {
                return ResourceManager.GetString("PasswordLabel", resourceCulture);
            }
        }
        
        internal static string RememberDataLabel {
            get {
                return ResourceManager.GetString("RememberDataLabel", resourceCulture);
            }
        }
        
        internal static string NewServerTitle {
            get {
                return ResourceManager.GetString("NewServerTitle", resourceCulture);
            }
        }
        
        internal static string SelectAddressTitle {
            get {
                return ResourceManager.GetString("SelectAddressTitle", resourceCulture);
            }
        }
        
        internal static string PublicAddressLabel {
            get {
                return ResourceManager.GetString("PublicAddressLabel", resourceCulture);
            }
        }
        
        internal static string TopStatusText_ServerOffline {
            get {
                return ResourceManager.GetString("TopStatusText_ServerOffline", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap ApplicationRestarted {
            get {
                object obj = ResourceManager.GetObject("ApplicationRestarted", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap DualAuthorizationOptional {
            get {
                object obj = ResourceManager.GetObject("DualAuthorizationOptional", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap DualAuthorizationRequired {
            get {
                object obj = ResourceManager.GetObject("DualAuthorizationRequired", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap MaxClients {
            get {
                object obj = ResourceManager.GetObject("MaxClients", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap MultipleLogonOfOperatorsDenied {
            get {
                object obj = ResourceManager.GetObject("MultipleLogonOfOperatorsDenied", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap OtherAuthenticationError {
            get {
                object obj = ResourceManager.GetObject("OtherAuthenticationError", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap ServerNotOnline {
            get {
                object obj = ResourceManager.GetObject("ServerNotOnline", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap WrongLicense {
            get {
                object obj = ResourceManager.GetObject("WrongLicense", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap WrongPassword {
            get {
                object obj = ResourceManager.GetObject("WrongPassword", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap WrongSchedule {
            get {
                object obj = ResourceManager.GetObject("WrongSchedule", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap WrongVersion {
            get {
                object obj = ResourceManager.GetObject("WrongVersion", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
