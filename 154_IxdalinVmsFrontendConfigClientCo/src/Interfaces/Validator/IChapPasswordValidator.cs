using System.ComponentModel.DataAnnotations;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Validator
{
    /// <summary>Checks a CHAP password against the rules; Success when it passes, else the broken rule's text.</summary>
    public interface IChapPasswordValidator
    {
        ValidationResult ValidatePassword(string password);
    }
}
