/*
 * Defines three enums, for argument kinds, acknowledgment option sets and acknowledgment results,
 * each numbered implicitly from zero.
 */
namespace Ixdalin.Vms.Frontend.ConfigCollector
{
    public enum SupportedArguments
    {
        CfgFile,
        Automated,
        UserName,
        Title,
        TargetDirectory,
    }

    public enum UserAcknowledgmentOptions
    {
        YesNo,
        YesNoCancel
    }

    public enum UserAcknowledgmentResults
    {
        Yes,
        No,
        Cancel
    }
}
