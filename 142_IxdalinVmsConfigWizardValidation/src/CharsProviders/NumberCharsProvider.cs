namespace Ixdalin.Vms.ConfigWizard.ValidationRules.CharsProviders
{
    public class NumberCharsProvider : ICharsProvider
    {

        /// <summary>
        /// Gets a list of numbers.
        /// </summary>
        public string GetChars()
        {
            // ASCII digits only; other Unicode digits are not included.
            return "0123456789";
        }
    }
}
