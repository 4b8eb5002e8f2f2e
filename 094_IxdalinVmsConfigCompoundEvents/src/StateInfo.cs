namespace Ixdalin.Vms.Config.CompoundEvents
{
    /// <summary>
    /// Represents a StateEvent with a StateValue.
    /// </summary>
    public class StateInfo
    {
        private string stateChangeEvent;
        private string stateValue;

        /// <summary>
        /// Gets or sets the state change event.
        /// </summary>
        /// <value>The state change event.</value>
        public string StateChangeEvent
        {
            get
            {
                return stateChangeEvent;
            }
            set
            {
                stateChangeEvent = value;
            }
        }

        /// <summary>
        /// Gets or sets the state value.
        /// </summary>
        /// <value>The state value.</value>
        public string StateValue
        {
            get
            {
                return stateValue;
            }
            set
            {
                stateValue = value;
            }
        }

        /// <summary>
        /// Creates new StatInfo object without parameters.
        /// </summary>
        public StateInfo()
        {
            // Empty strings rather than null, so ToString and IsValid can read Length without a
            // null check.
            stateChangeEvent = "";
            stateValue = "";
        }

        /// <summary>
        /// Creates new StatInfo object with parameters.
        /// </summary>
        /// <param name="stateChangeEvent">State change event.</param>
        /// <param name="stateValue">State value.</param>
        public StateInfo(string stateChangeEvent, string stateValue)
        {
            // Values are stored unchecked. A null stateValue makes ToString and IsValid throw
            // NullReferenceException.
            this.stateChangeEvent =  stateChangeEvent;
            this.stateValue = stateValue;
        }

        /// <summary>
        /// Gets back the stateChangeEvent and the stateValue concatenated into a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Example: event "Alarm" with value "On" gives "Alarm=On". With an empty value the
            // result is just "Alarm", with no trailing "=".
            return stateChangeEvent + ((this.stateValue.Length > 0) ? "=" + stateValue : "");
        }

        
        /// <summary>
        /// Checks whether the properties are present or not.
        /// </summary>
        /// <returns>True if the properties are not empty, and false if one of them is empty.</returns>
        public bool IsValid()
        {
            return (this.stateChangeEvent.Length > 0 && this.stateValue.Length > 0);
        }
    }
}
