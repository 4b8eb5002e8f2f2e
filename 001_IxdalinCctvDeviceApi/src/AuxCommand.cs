namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Class representing Aux Command. 
    /// </summary>
    public class AuxCommand : IAuxCommand
    {
        /// <summary>
        /// Number for AUX command. The value has to be positive and greater than 0.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Name for command.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Code for command. This filed is set only for Aux Commands configured for BiDi protocol, else <code>null</code>.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Command Id for command. This filed is set only for Aux Commands configured for Pelco protocol, else 0.
        /// </summary>
        public int CommandId { get; set; }
    }
}
