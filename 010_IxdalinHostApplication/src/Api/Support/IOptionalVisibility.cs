using System;

namespace Ixdalin.HostApplication.Api.Support
{
    /// <summary>
    /// Handler of <see cref="IOptionalVisibility.OnStateChanged"/>.
    /// </summary>
    public delegate void VisibilityStateChangedHandler(object sender, VisibilityStateChangedEventArgs e);

    /// <summary>
    /// Whether the control is to be shown now.
    /// </summary>
    public class VisibilityStateChangedEventArgs : EventArgs
    {
        public bool Visible { get; set; }
    }

    /// <summary>
    /// A control that is shown only while it has something to show; the host hides and shows its
    /// pane when the state changes.
    /// </summary>
    public interface IOptionalVisibility
    {
        event VisibilityStateChangedHandler OnStateChanged;
    }
}
