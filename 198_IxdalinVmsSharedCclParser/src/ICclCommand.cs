/*
 * Read-only view of a parsed command: its mnemonic and integer arguments.
 */
using System.Collections.ObjectModel;

namespace Ixdalin.Vms.Shared.CclParser
{
    public interface ICclCommand
    {
        string Mnemonic { get; }

        ReadOnlyCollection<int> Params { get; }

    }
}
