namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// <para>The base class for host application tools.</para>
    /// <para>A tool refers towards a command the user can perform which is triggered through
    /// toolbar buttons, menu entries or similar input methods.</para>
    /// </summary>
    public abstract class Tool
    {
        /// <summary>
        /// Executes the tool.
        /// </summary>
        public abstract void Execute();

        #region Properties

        /// <summary>
        /// <para>Indicates if the tool is enabled or disabled.</para>
        /// <para>By default a tool is always enabled. The property shall be overridden if
        /// additional preconditions need to be met like if a certain device is connected.</para>
        /// </summary>
        public virtual bool IsEnabled
        {
            // Subclasses override this for extra preconditions, for example a connected device,
            // and call OnChanged when the result changes.
            get { return true; }
        }

        /// <summary>
        /// <para>Whether the tool is checked or unchecked.</para>
        /// <para>By default the property returns <c>false</c>. The property shall be
        /// overridden for checkable application commands.</para>
        /// </summary>
        public virtual bool IsChecked
        {
            // Only checkable tools need to override this. A plain command always reports
            // unchecked.
            get { return false; }
        }

        /// <summary>
        /// <para>Indicates if the tool is visible or hidden.</para>
        /// <para>By default the property returns <c>true</c>.</para>
        /// </summary>
        public virtual bool IsVisible
        {
            get { return true; }
        }

        #endregion

        #region AfterInitialUpdate()

        /// <summary>
        /// Occurs after a tool has been completely initialized and its state
        /// has been updated for the first time.
        /// </summary>
        public virtual void AfterInitialUpdate()
        {
        }

        #endregion

        #region Changed Event

        /// <summary>
        /// Defines the change event handler's delegate.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        public delegate void ChangedHandler(Tool sender);

        /// <summary>
        /// <para>Occurs when the tool has changed.</para>
        /// </summary>
        public event ChangedHandler Changed;

        /// <summary>
        /// Signals that the tool has changed.
        /// </summary>
        protected void OnChanged()
        {
            // The event has no subscribers until something attaches a handler, so raising it
            // without this check would throw a NullReferenceException.
            if (Changed != null)
            {
                // Handlers run synchronously on the calling thread, so a tool that raises this off
                // the GUI thread makes its listeners run there too.
                Changed(this);
            }
        }

        #endregion
    }
}
