namespace Ixdalin.Vms.Client.OpClientUserPreferences
{
	/// <summary>
	/// The operator client's typed user preferences; the types they read are allowed for serialization.
	/// None is read by the parts built so far.
	/// </summary>
	public static class OpClientUserPreferencesExtensions
	{
	}
}
