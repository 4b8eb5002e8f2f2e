namespace Ixdalin.Vms.Config.AtmUIControls.ComPort
{
    /// <summary>Gap fill: an entry of the COM port list (bound by ValueMember "Number", DisplayMember "Name").</summary>
    internal class ComPortItem
    {
        public ComPortItem(int number, string name)
        {
            Number = number;
            Name = name;
        }

        public int Number { get; }

        public string Name { get; }
    }
}
