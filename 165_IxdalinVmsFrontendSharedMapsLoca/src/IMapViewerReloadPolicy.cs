namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	/// <summary>
	/// Policy which controls how frequent the control should reload the GARTEVO ScViewer ActiveX control.
	/// </summary>
	internal interface IMapViewerReloadPolicy
	{
		/// <summary>
		/// Increments the internal counter that stores what maps have been opened since the control has been reload.
		/// </summary>
		/// <returns>How to proceed with the control: reoload or not</returns>
		IncrementMapCountResult IncrementMapCount();
	}

	/// <summary>
	/// Enumerates the possible results from <see cref="IMapViewerReloadPolicy.IncrementMapCount"/>
	/// </summary>
	internal enum IncrementMapCountResult
	{
		/// <summary>
		/// The <see cref="MapViewController"/> should not proceed with reloading the control.
		/// </summary>
		Ok,

		/// <summary>
		/// The <see cref="MapViewController"/> must proceed with reloading the control.
		/// </summary>
		NeedsReload
	}
}
