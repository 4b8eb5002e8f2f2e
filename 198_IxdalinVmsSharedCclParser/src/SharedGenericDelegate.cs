/*
 * Handler signature carrying one received string of data.
 */
namespace Ixdalin.Vms.Shared.CclParser
{
    public delegate void DataDlgt(string data);
}
