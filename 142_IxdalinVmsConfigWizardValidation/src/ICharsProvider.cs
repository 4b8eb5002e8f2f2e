/*
 * Supplies a character set; each implementer decides whether it means allowed or forbidden
 * characters.
 */
namespace Ixdalin.Vms.ConfigWizard.ValidationRules
{
    public interface ICharsProvider
    {
        /// <summary>
        /// Implementers can build on each other, such as digits plus a dot for IP addresses.
        /// </summary>
        string GetChars();
    }
}
