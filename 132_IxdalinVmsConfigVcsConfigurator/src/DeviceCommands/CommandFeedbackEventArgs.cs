using System;

using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;

namespace Ixdalin.Vms.Config.VcsConfigurator.DeviceCommands
{
    /// <summary>
    /// Stores the result information including optional output value after completion of <see cref="ICommand"/>.
    /// </summary>
    internal class CommandFeedbackEventArgs : EventArgs
    {
        private readonly IDevice device;
        private readonly bool succeeded;
        private readonly string value;
        private readonly object valueObject = null;

        /// <summary>
        /// CommandFeedbackEventArgs with string and object value 
        /// </summary>
        public CommandFeedbackEventArgs(IDevice device, bool succeeded, object valueObject, string valueString,
            VcsUserEnum level)
        {
            // The object payload is stored apart from the string value, so a consumer can read
            // either one.
            this.device = device;
            this.succeeded = succeeded;
            this.valueObject = valueObject;
            value = valueString;
            Level = level;
        }

        /// <summary>
        /// With this overload ValueObject is always null.
        /// </summary>
        public CommandFeedbackEventArgs(IDevice device, bool succeeded, string value, VcsUserEnum level)
        {
            this.device = device;
            this.succeeded = succeeded;
            this.value = value;
            Level = level;
        }


        /// <summary>
        /// Feedback for a device with no output: the command counts as succeeded, Value is null and
        /// Level keeps its default enum value.
        /// </summary>
        public CommandFeedbackEventArgs(IDevice device)
            : this(device, true, null, default(VcsUserEnum))
        {
        }

        /// <summary>Gets the command execution status.</summary>
        /// <value>Returns <c>true</c> if command is successfull; otherwise <c>false</c>.</value>
        public bool Succeeded => succeeded;

        /// <summary>
        /// Gets the device context in which the command was executed
        /// </summary>
        public IDevice Device => device;

        /// <summary>Gets the result of the command.</summary>
        public string Value => value;

        public object ValueObject => valueObject;

        /// <summary>
        /// Unlike the other values, Level has a public setter and can be changed after the args are
        /// constructed.
        /// </summary>
        public VcsUserEnum Level { get; set; }
    }
}
