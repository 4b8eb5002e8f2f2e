namespace Ixdalin.HostApplication.Api.Support
{
    /// <summary>
    /// Shows the progress of a job made of a known number of steps, with a message for the current step.
    /// </summary>
    public interface IProgressIndicator
    {
        /// <summary>
        /// Advances by one step and shows the message.
        /// </summary>
        void Step(string message);

        /// <summary>
        /// Shows the message without advancing.
        /// </summary>
        void UpdateText(string message);

        /// <summary>
        /// Shows the message and sets the progress to the given step.
        /// </summary>
        void Step(string message, int progress);

        /// <summary>
        /// Ends the indication; the indicator goes away.
        /// </summary>
        void Stop();
    }

    /// <summary>
    /// A progress indicator that is started on request and whose number of steps can be changed before the start.
    /// </summary>
    public interface IProgressIndicatorEx : IProgressIndicator
    {
        void Start();

        int Steps { get; set; }
    }
}
