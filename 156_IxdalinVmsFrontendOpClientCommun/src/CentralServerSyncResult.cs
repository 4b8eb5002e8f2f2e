namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    /// Outcome of a sync with the main server. The two failure values tell the caller whether a
    /// local database is available to fall back on.
    /// </summary>
    public enum CentralServerSyncResult
    {
        /// <summary>
        ///     Connection to server failed and no local database exists
        /// </summary>
        FailedAndNoLocalDatabaseExists,

        /// <summary>
        ///     Connection to server failed but local database exists
        /// </summary>
        FailedAndLocalDatabaseExists,

        /// <summary>
        ///     Connection to server successful
        /// </summary>
        Successful,
    }
}
