using System;

namespace Ixdalin.Vms.ConfigWizard.Pages.UserAccounts
{
    /// <summary>
    /// Event arguments for events with an object.
    /// </summary>
    public class ObjectEventArgs : EventArgs
    {
        #region Public Properties

        /// <summary>
        /// Gets the event object.
        /// </summary>
        public object EventObject { get; private set; }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectEventArgs"/> class with the provided initial value.
        /// </summary>
        /// <param name="objectValue">The initial value for the object.</param>
        public ObjectEventArgs(object objectValue)
		{
            // The value is stored as given, including null; EventObject cannot be changed after
            // construction.
            EventObject = objectValue;
		}

        #endregion Constructor
    }
}
