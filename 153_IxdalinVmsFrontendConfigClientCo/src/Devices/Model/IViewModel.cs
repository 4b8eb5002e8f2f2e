namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Model
{
    /// <summary>
    /// The model of the add/edit device dialog: the dialog tells it when it is set up, and the caller commits it
    /// when the dialog closed with OK.
    /// </summary>
    public interface IViewModel
    {
        void InitializationDone();

        /// <summary>Writes the values into the configuration.</summary>
        void Commit();
    }

    public enum EditMode
    {
        Add,
        Edit
    }

    public enum DeviceCategory
    {
        Encoder,
        Decoder,
        Vrm,
        Vsg
    }

    public enum DeviceSubCategory
    {
        None,
        BvipEncoder,
        OnvifEncoder,
        JpegEncoder,
        RtspEncoder
    }

    /// <summary>The connection test's result, shown as the dialog's state.</summary>
    public enum PingState
    {
        Unknown,
        Pending,
        Ok,
        Locked,
        Unreachable,
        NeedsInitialPassword
    }

    /// <summary>How a message weighs: a Warning keeps the dialog from closing with OK.</summary>
    public enum MessageLevel
    {
        Available,
        Attention,
        Warning,
        Abort
    }

    public class Message
    {
        public Message(MessageLevel level, string text)
        {
            Level = level;
            Text = text;
        }

        public MessageLevel Level { get; }

        public string Text { get; }
    }

    /// <summary>An entry of a list the dialog binds a combo box to.</summary>
    public class ListItem
    {
        public const string DisplayTextPropertyName = nameof(DisplayText);

        public const string ValuePropertyName = nameof(Value);

        public string DisplayText { get; set; }

        public object Value { get; set; }
    }
}
