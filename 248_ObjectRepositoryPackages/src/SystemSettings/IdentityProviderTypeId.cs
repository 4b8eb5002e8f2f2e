/*
 * Identity provider kinds, which the settings object stores as integers.
 */
namespace ObjectRepository.Packages.SystemSettings
{
    public enum IdentityProviderTypeId
    {
        NoneId = 0,
        MicrosoftId = 1,
        CustomId = 2
    }
}
