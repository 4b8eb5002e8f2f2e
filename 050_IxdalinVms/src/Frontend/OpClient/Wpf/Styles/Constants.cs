namespace Ixdalin.Vms.Frontend.OpClient.Wpf.Styles
{
	/// <summary>
	/// The operator client's WPF styles.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// The theme resource dictionary merged into the WPF resources; no part holds one (the styles' XAML is
		/// not among the sources), so none is merged.
		/// </summary>
		public const string ThemeDictionarySource = null;
	}
}
