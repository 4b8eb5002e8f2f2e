namespace Ixdalin.Vms.Client.OpClient.Infrastructure.UIStatemachine
{
    /// <summary>
    /// The modes of the operator client's user interface.
    /// </summary>
    public enum UIState
    {
        None = 0,
        SessionStarted,
        Live,
        Playback,
        PlaybackPreview,
        OnlineViewing,
    }

    /// <summary>
    /// The one state of the operator client's user interface: started with the session, switched
    /// between live and playback, back to None when the session stops.
    /// </summary>
    public class UIStatemachine
    {
        private static readonly UIStatemachine instance = new UIStatemachine();

        private UIStatemachine()
        {
        }

        public static UIStatemachine Instance
        {
            get { return instance; }
        }

        public UIState State { get; private set; }

        public void Start(UIState initialState)
        {
            State = initialState;
        }

        public void Stop()
        {
            State = UIState.None;
        }

        public void EnterLive()
        {
            State = UIState.Live;
        }

        public void EnterPlayback()
        {
            State = UIState.Playback;
        }
    }
}
