namespace Ixdalin.HostApplication.Gui.Support.AutomaticWaitCursor
{
    /// <summary>
    /// The application's automatic wait cursor; callers pause it around work that shows dialogs from another thread
    /// and resume it afterwards (pauses nest).
    /// </summary>
    public class AutomaticCursor
    {
        private int pauseCount;

        public static AutomaticCursor Instance { get; } = new AutomaticCursor();

        public bool IsPaused
        {
            get { return this.pauseCount > 0; }
        }

        public void Pause()
        {
            this.pauseCount++;
        }

        public void Resume()
        {
            if (this.pauseCount > 0)
            {
                this.pauseCount--;
            }
        }
    }
}
