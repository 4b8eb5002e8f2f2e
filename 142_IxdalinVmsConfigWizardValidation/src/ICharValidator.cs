namespace Ixdalin.Vms.ConfigWizard.ValidationRules
{
    public interface ICharValidator
    {
        /// <summary>
        /// Checks, if a character is valid.
        /// </summary>
        /// <param name="character">The character</param>
        /// <returns><c>true</c>, if the character was permitted; otherwise <c>false</c>.</returns>
        bool Validate(char character);
    }
}
