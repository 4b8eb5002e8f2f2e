/*
 * Result of a reference image state access: enabled, disabled or failed.
 */
namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
	public enum ReferenceImageStateAccessResult
	{
		Enabled,
		Disabled,   
		Failed,
	}
}
