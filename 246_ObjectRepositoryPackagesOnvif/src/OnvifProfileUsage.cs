namespace ObjectRepository.Packages.Onvif
{
	/// <summary>
	/// This enum defines which profiles are used when connecting to a network video transmitter.
	/// </summary>
	public enum OnvifProfileUsage
	{
		/// <summary>
		/// No profile will be used.
		/// </summary>
		None,

		/// <summary>
		/// Profile T will be used.
		/// </summary>
		ProfileT,

		/// <summary>
		/// Profile S will be used.
		/// </summary>
		ProfileS,

		/// <summary>
		/// The profiles registered on the native gateway are used (045's scan).
		/// </summary>
		UseRegistered,

		/// <summary>
		/// The default profile usage (045's scan).
		/// </summary>
		Default
	}
}
