/*
 * Exposes an UltraDataSource together with a Reset operation.
 */
using Infragistics.Win.UltraWinDataSource;

namespace Ixdalin.Vms.Config
{
    internal interface IDataProvider
    {
        UltraDataSource DataSource { get; }
        void Reset();
    }
}
