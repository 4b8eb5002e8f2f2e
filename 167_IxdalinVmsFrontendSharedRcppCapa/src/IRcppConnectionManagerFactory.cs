namespace Ixdalin.Vms.Frontend.Shared.RcppCapabilities
{
    /// <summary>
    /// Each manager keeps its own queue and running state, so callers that need independent batches
    /// ask the factory for separate instances.
    /// </summary>
    public interface IRcppConnectionManagerFactory
    {
        /// <summary>
        /// Creates a new RCPP connection manager.
        /// </summary>
        /// <returns>The new RCPP connection manager.</returns>
        IRcppConnectionManager Create();
    }
}
