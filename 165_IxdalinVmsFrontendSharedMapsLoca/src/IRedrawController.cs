using System;

namespace Ixdalin.Vms.Frontend.Shared.Maps.LocationMapScViewer
{
	/// <summary>
	/// Disposable, so the owner must dispose it when the viewer goes away.
	/// </summary>
	internal interface IRedrawController : IDisposable
	{
		/// <summary>
		/// Clears the redraw controller from all its structures.
		/// </summary>
		void Clear();

		/// <summary>
		/// Gets or sets a boolean value indicating whether an operation that needs Map Viewer to redraw should redraw it
		/// immediately or not. There are several operations that can lead to call the RedrawWindow method, and these
		/// operations must be revised in order to prevent useless map and elements redrawing. 
		/// </summary>
		bool IsRedrawImmediately { get; set; }
		void RedrawType(IMarkupDetector detector);
		void RedrawColor(IMarkupDetector detector);
		void RedrawBlinking(IMarkupDetector detector);
	}
}
