namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// The scan progress dialog: shown by Start for at most MaxTimerCounter seconds while registered items are
    /// scanned.
    /// </summary>
    internal interface IScanProgressBar
    {
        int MaxTimerCounter { get; set; }

        string Station { get; set; }

        bool HasItems { get; }

        void RegisterItem(string networkAddress);

        void UnregisterItem(string networkAddress);

        void Start();

        void Stop();

        void Close();
    }
}
