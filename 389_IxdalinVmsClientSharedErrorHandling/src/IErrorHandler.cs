using System;

namespace Ixdalin.Vms.Client.Shared.ErrorHandling
{
    /// <summary>How grave a reported message is.</summary>
    public enum MessageType
    {
        Error,
        Warning,
    }

    /// <summary>A message for the user and how grave it is.</summary>
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string message, MessageType messageType)
        {
            Message = message;
            MessageType = messageType;
        }

        public string Message { get; private set; }

        public MessageType MessageType { get; private set; }
    }

    /// <summary>Takes the errors and warnings a component reports for the user.</summary>
    public interface IErrorHandler
    {
        void HandleError(object sender, MessageEventArgs e);
    }
}
