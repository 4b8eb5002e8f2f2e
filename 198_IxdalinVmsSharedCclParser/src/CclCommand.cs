/*
 * Holds a parsed command: the mnemonic a parser matched and the integer arguments it parsed, which
 * are handed on to the command's action.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixdalin.Vms.Shared.CclParser
{
    internal class CclCommand : ICclCommand
    {
        private string mnemonic;
        private List<int> parameters;

        public CclCommand(string mnemonic, List<int> parameters)
        {
            this.mnemonic = mnemonic;
            this.parameters = parameters;
        }


        public string Mnemonic
        {
            get { return this.mnemonic; }
        }

        /// <summary>
        /// Each call wraps the stored list in a new read-only view, and the list itself is not
        /// copied.
        /// </summary>
        public ReadOnlyCollection<int> Params
        {
            get { return new ReadOnlyCollection<int>(this.parameters); }
        }
    }
}
