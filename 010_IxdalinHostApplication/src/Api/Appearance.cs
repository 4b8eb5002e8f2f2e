using System.Collections.Generic;
using System.Drawing;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// Defines the handler for appearance change notifications.
    /// </summary>
    /// <param name="appearance">The appearance that has changed.</param>
    public delegate void AppearanceChangedHandler(Appearance appearance);

    /// <summary>
    /// Provides the colors and the window style of the Host Application user interface.
    /// </summary>
    public interface Appearance
    {
        /// <summary>
        /// Occurs when the appearance has changed.
        /// </summary>
        event AppearanceChangedHandler Changed;

        /// <summary>
        /// Raises the <see cref="Changed"/> event.
        /// </summary>
        void RaiseChangedEvent();

        /// <summary>
        /// Gets the color for the specified color key.
        /// </summary>
        /// <param name="key">The color key, see <see cref="UIColors"/>.</param>
        Color this[string key] { get; }

        /// <summary>
        /// Gets the window style.
        /// </summary>
        WindowStyle WindowStyle { get; }

        /// <summary>
        /// Gets all available color keys.
        /// </summary>
        IEnumerable<string> Keys { get; }

        /// <summary>
        /// Gets the revision of the appearance.
        /// </summary>
        int Revision { get; }
    }
}
