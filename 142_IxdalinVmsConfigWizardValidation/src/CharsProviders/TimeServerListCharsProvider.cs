namespace Ixdalin.Vms.ConfigWizard.ValidationRules.CharsProviders
{
    public class TimeServerListCharsProvider : ICharsProvider
    {
        /// <summary>
        /// Gets a list of forbidden chars for time server list. Should be synchronized with @"AutomationDialog.xaml.cs" => InputFiltering
        /// </summary>
        public string GetChars()
        {
            // Verbatim string: the doubled quote is one character, and non-ASCII symbols such as £
            // and ç count too.
            return @"+,|!""£$%&/()=?^*ç°§;:_>][@";
        }
    }
}
