namespace ObjectRepository.TypeSystem;

/// <summary>
/// Default is 0, the same value as Stripe.
/// </summary>
public enum StorageMode
{
	Stripe,
	Embed,
	BitIndex,
	Default = 0
}
